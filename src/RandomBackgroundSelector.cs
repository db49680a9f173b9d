/*
 * Picks a background zone at Start: zone 0 in the tutorial, otherwise a random index from 0 to
 * allSprites.Length - 1. That zone's sprite goes on this object's Image. Zones 2 and above show
 * the moon and night objects and disable the sky image, while lower zones show the sun. The static
 * instance is set in Awake, before any Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBackgroundSelector : MonoBehaviour
{
    public int currentZone;
    public Sprite[] allSprites;

    public Image additionalBG;

    public Color[] floorColours;
    public Color[] skyColours;

    public static RandomBackgroundSelector instance;

    public GameObject moon;
    public GameObject sun;
    public GameObject night;

    public Image sky;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if(LevelManager.tutorial == true)
        {
            currentZone = 0;
        }
        else
        {
            currentZone = Random.Range(0, (allSprites.Length));
        }
        
        GetComponent<Image>().sprite = allSprites[currentZone];

        sun.SetActive(false);
        moon.SetActive(false);

        if(currentZone >= 2)
        {
            moon.SetActive(true);
            night.SetActive(true);

            sky.enabled = false;
        }
        else
        {
            sun.SetActive(true);
        }
    }
}
