/*
 * Holds character data in static fields shared across scenes: unlock flags, the selected id, and a
 * table of names and stats. It also holds per-instance colours and sprites indexed by the same ids
 * 0 to 19. The first Awake in the process resets unlocks so only character 0 is open, builds the
 * table, loads saved state from PlayerPrefs and writes it back. Later Awakes only update instance.
 * SaveGame stores unlocks under skinUnlocked plus the id, and the selection under currentSkin.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterProfiles : MonoBehaviour
{
    public static int characterSelected = 0;
    /// <summary>
    /// Each entry holds name, speed, jump and trick multiplier as strings, which CharacterSelect
    /// reads at indices 0 to 3, followed by a fifth value.
    /// </summary>
    public static Dictionary<int, string[]> characterDetails = new Dictionary<int, string[]>();

    /// <summary>
    /// Its length of 20 drives the reset, load and save loops and must match the ids built in
    /// CreateSkinData.
    /// </summary>
    public static bool[] skinsUnlocked = new bool[20];
    public static bool firstRan = true;

    public static CharacterProfiles instance;

    public Color[] characterColours = new Color[20];
    public Sprite[] charactersInGame = new Sprite[20];
    public Sprite[] charactersMenu = new Sprite[20];

    void Awake()
    {
        // Reassigned on every Awake, so instance points at the latest object, while the static
        // data is built only once.
        instance = this;
        if (firstRan)
        {
            for (int i = 0; i < skinsUnlocked.Length; i++)
            {
                if (i == 0)
                {
                    skinsUnlocked[i] = true;
                }
                else
                {
                    skinsUnlocked[i] = false;
                }
            }
            // Must run only once, because Dictionary.Add throws on a duplicate key. The firstRan
            // flag guards this.
            CreateSkinData();
            firstRan = false;
            // Loading before saving lets stored progress override the defaults. On a fresh install
            // the save then writes skinUnlocked0 as 1 and ids 1 to 19 as 0.
            LoadGame();
            SaveGame();
        }
    }

    static void LoadGame()
    {
        // Forces the starting character unlocked whatever was saved.
        PlayerPrefs.SetInt("skinUnlocked0", 1);

        for (int i = 0; i < skinsUnlocked.Length; i++)
        {
            // A missing key reads as 0, so a character that was never saved counts as locked.
            if (PlayerPrefs.GetInt("skinUnlocked" + i) == 0)
            {
                skinsUnlocked[i] = false;
            }
            else
            {
                skinsUnlocked[i] = true;
            }
        }

        // Reads 0, the first character, when no selection has been saved.
        characterSelected = PlayerPrefs.GetInt("currentSkin");
    }

    public static void SaveGame()
    {
        for (int i = 0; i < skinsUnlocked.Length; i++)
        {
            if (skinsUnlocked[i])
            {
                PlayerPrefs.SetInt("skinUnlocked" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt("skinUnlocked" + i, 0);
            }
        }

        PlayerPrefs.SetInt("currentSkin", characterSelected);
    }

    public static void CreateSkinData()
    {
        characterDetails.Add(0, new string[] { "Matt", "6", "4", "1", "8182" });
        characterDetails.Add(1, new string[] { "Bivvy", "2", "8", "1.5", "5042" });
        characterDetails.Add(2, new string[] { "Bunny", "5", "8", "1", "5950" });
        characterDetails.Add(3, new string[] { "Vill", "9", "10", "0.8", "2033" });
        characterDetails.Add(4, new string[] { "Jas", "5", "2", "1.5", "9777" });
        characterDetails.Add(5, new string[] { "Marteen", "7", "3", "1", "6520" });
        characterDetails.Add(6, new string[] { "Jam", "6", "6", "0.9", "8378" });
        characterDetails.Add(7, new string[] { "El Cappo", "1", "9", "2", "9370" });
        characterDetails.Add(8, new string[] { "Shelly", "3", "5", "1.3", "2586" });
        characterDetails.Add(9, new string[] { "Han", "2", "3", "2", "1160" });
        characterDetails.Add(10, new string[] { "Storm-y", "4", "10", "1", "2563" });
        characterDetails.Add(11, new string[] { "Hoppy", "2", "2", "2.5", "3955" });
        characterDetails.Add(12, new string[] { "Bread", "7", "7", "1", "6484" });
        characterDetails.Add(13, new string[] { "Peanut", "5", "3", "1", "8937" });
        characterDetails.Add(14, new string[] { "Viking FM", "7", "6", "0.9", "5803" });
        characterDetails.Add(15, new string[] { "Davo", "4", "4", "1.2", "3656" });
        characterDetails.Add(16, new string[] { "Grady", "8", "6", "0.9", "6575" });
        characterDetails.Add(17, new string[] { "Capital FM", "8", "7", "0.8", "5750" });
        characterDetails.Add(18, new string[] { "Trip", "8", "2", "1", "8443" });
        characterDetails.Add(19, new string[] { "Sasquatch", "1", "10", "2", "9668" });
    }
}
