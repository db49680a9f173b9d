/*
 * Styles a character-select button each time it is enabled, taking its character id from the
 * GameObject's name, which must parse as an integer. Unlocked characters get their colour and
 * name, dimmed to half alpha unless selected. Locked ones show grey "Locked!" text. The locked
 * flag set here is what CharacterSelect checks when it refreshes button alphas.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterButton : MonoBehaviour
{
    public bool locked = true;

    private void OnEnable()
    {
        if (CharacterProfiles.skinsUnlocked[int.Parse(gameObject.name)])
        {
            Text name = GetComponentInChildren<Text>();
            GetComponent<Image>().color = CharacterProfiles.instance.characterColours[int.Parse(gameObject.name)];
            name.color = Color.white;
            name.text = CharacterProfiles.characterDetails[int.Parse(gameObject.name)][0];
            if (CharacterProfiles.characterSelected != int.Parse(gameObject.name))
            {
                GetComponent<CanvasGroup>().alpha = 0.5f;
            }
            else
            {
                // Only the selected button triggers this call, and only if a CharacterSelect has
                // woken. It refreshes the stats and the other buttons.
                if (CharacterSelect.instance != null)
                {
                    CharacterSelect.instance.SelectNewCharacter(int.Parse(gameObject.name));
                }
            }
            locked = false;
        }
        else
        {
            GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
            Text locked = GetComponentInChildren<Text>();
            locked.color = new Color(0.5f, 0.5f, 0.5f);
            locked.text = "Locked!";
            this.locked = true;
        }
    }
}
