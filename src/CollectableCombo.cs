/*
 * Groups its child Collectables. Each check either awards a combo bonus once every one is
 * collected, or otherwise counts a single coin for the player.
 */
using UnityEngine;

public class CollectableCombo : MonoBehaviour
{
    Collectable[] collectables;
    // Start is called before the first frame update
    void Start()
    {
        collectables = transform.GetComponentsInChildren<Collectable>();
    }

    public void CheckAllCollected()
    {
        bool allCollected = true;

        for (int i = 0; i < collectables.Length; i++)
        {
            if (!collectables[i].collected)
            {
                allCollected = false;
                break;
            }
        }

        if (allCollected)
        {
            // The bonus is 10 per collectable, so eight give 80 labelled "Perfect! x8".
            LevelManager.instance.AddScore(collectables.Length * 10, "Perfect! x" + collectables.Length);
            // Rises 0.05 per collectable above six, clamped to 1 to 1.5. Eight gives 1.1, sixteen
            // or more gives 1.5, and six or fewer give 1.
            AudioManager.instance.Play("Collect All", 0.5f, Mathf.Clamp(1 + ((collectables.Length - 6) * 0.05f), 1f, 1.5f), false);
            Debug.Log("COMBO: " + collectables.Length * 10);
        }
        else
        {
            Player.instance.CollectCoin();
        }
    }
}
