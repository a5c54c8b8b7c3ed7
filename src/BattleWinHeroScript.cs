/*
 * References for one hero's result display: icon, level-up sprites and experience widgets.
 */
using UnityEngine;

public class BattleWinHeroScript : MonoBehaviour
{
	public HeroIconScript IconScript;
	public UISprite LvUP;
	public UISprite LvUPBord;
	public UISprite ExpBar;
	public UILabel ExpLabel;
	public UILabel ExpFull;
}
