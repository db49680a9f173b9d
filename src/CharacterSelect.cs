/*
 * Drives the character-select screen. Picking an unlocked character plays an animation and sound
 * if the choice changed, saves it, and shows its speed, jump, trick multiplier and menu sprite. It
 * then updates button highlighting and the Player's stats. Enabling the screen reselects the saved
 * character so the display matches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public Text speedText, jumpText, trickText;
    public Image playerSprite;
    public static CharacterSelect instance;

    private void Awake()
    {
        instance = this;
    }

    public void SelectNewCharacter(int characterID)
    {
        // A locked id is ignored, leaving the selection and display unchanged.
        if (CharacterProfiles.skinsUnlocked[characterID])
        {
            if (CharacterProfiles.characterSelected != characterID)
            {
                playerSprite.GetComponent<Animator>().Play("Player_Select", 0, 0);
                AudioManager.instance.Play("confirm", 1f, 1.2f, false);
            }
            CharacterProfiles.characterSelected = characterID;
            // Every selection, including reselecting on enable, writes all unlock flags and
            // currentSkin to PlayerPrefs.
            CharacterProfiles.SaveGame();
            speedText.text = CharacterProfiles.characterDetails[characterID][1];
            jumpText.text = CharacterProfiles.characterDetails[characterID][2];
            trickText.text = "X" + CharacterProfiles.characterDetails[characterID][3];
            playerSprite.sprite = CharacterProfiles.instance.charactersMenu[characterID];
            playerSprite.SetNativeSize();

            // Buttons are found by tag, and each one's id is read from its name. Locked buttons
            // keep their grey look, unlocked ones drop to 0.5 alpha, and the selected one returns
            // to full.
            GameObject[] characterButtons = GameObject.FindGameObjectsWithTag("Character Button");

            for (int i = 0; i < characterButtons.Length; i++)
            {
                if (!characterButtons[i].GetComponent<CharacterButton>().locked)
                {
                    if (CharacterProfiles.characterSelected != int.Parse(characterButtons[i].gameObject.name))
                    {
                        characterButtons[i].GetComponent<CanvasGroup>().alpha = 0.5f;
                    }
                    else
                    {
                        characterButtons[i].GetComponent<CanvasGroup>().alpha = 1f;
                    }
                }
            }

            Player.instance.UpdatePlayerStats();
        }
    }

    private void OnEnable()
    {
        SelectNewCharacter(CharacterProfiles.characterSelected);
    }
}
