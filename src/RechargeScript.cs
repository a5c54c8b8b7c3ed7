/*
 * References to an entry's three labels and two sprites.
 */
using UnityEngine;

public class RechargeScript : MonoBehaviour {
public UILabel Title;
public UILabel Desc;
public UILabel Cost;
public UISprite Icon;
public UISprite IconHot;
}
