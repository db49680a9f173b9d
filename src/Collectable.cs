/*
 * Holds a collected flag and a point value for a pickup.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public bool collected;
    public int value = 10;
}
