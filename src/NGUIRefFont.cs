/*
 * Empty component; being attached to a GameObject is all it does.
 */
using UnityEngine;

public class NGUIRefFont : MonoBehaviour {

}
