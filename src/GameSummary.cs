/*
 * Holds the summary screen's text fields and plays sounds named by animation events.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSummary : MonoBehaviour
{
    public Text score;
    public Text best;
    public Text final;
    public Text distance;
    public Text distanceScore;

    public void ANI_EVENT_PlaySound(string sound)
    {
        // Both punch impacts pass fixed values 1 and 1.25. Other names use AudioManager's
        // defaults.
        if(sound == "punch_grit_wet_impact_01" || sound == "punch_grit_wet_impact_02")
        {
            AudioManager.instance.Play(sound, 1, 1.25f);
        }
        else
        {
            AudioManager.instance.Play(sound);
        }
    }
}
