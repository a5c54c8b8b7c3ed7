/*
 * References to four labels for other code to fill.
 */
using UnityEngine;

public class PropUpScript : MonoBehaviour {
	public UILabel Title;
	public UILabel From;
	public UILabel To;
	public UILabel Add;
}
