/*
 * Holds references to one hero's battle display: icon, HP and energy bars, and three skill-state
 * objects.
 */
using UnityEngine;

public class BattleHeroScript:MonoBehaviour
{
    public UITexture BGBattle;
    public HeroIconScript IconScript;
    public UISprite HPBar;
    public UISprite HPBarM;
    public UISprite EPBar;
    public GameObject SkillWillObj;
    public GameObject SkillReadyObj;
    public GameObject SkillCastObj;
}
