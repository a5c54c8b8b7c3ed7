/*
 * Stores an array of sprite names set in the inspector.
 */
using UnityEngine;

public class SpriteNameScript : MonoBehaviour {
    public string[] spriteNameArray;
}
