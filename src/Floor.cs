/*
 * Tints the floor sprite at start with the colour for the current level location.
 */
using UnityEngine;

public class Floor : MonoBehaviour
{
    void Start()
    {
        GetComponent<SpriteRenderer>().color = RandomBackgroundSelector.instance.floorColours[LevelManager.instance.currentLocation];
    }
}
