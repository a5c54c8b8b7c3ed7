/*
 * Stores an atlas name on a GameObject for other code to read.
 */
using UnityEngine;

public class NGUIRefAtlas : MonoBehaviour {

    public string AtlasName;
}
