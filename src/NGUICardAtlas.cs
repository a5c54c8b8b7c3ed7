/*
 * Declares a component with no fields or logic of its own.
 */
using UnityEngine;

public class NGUICardAtlas : MonoBehaviour {

	public NGUICardAtlas() {}
}
