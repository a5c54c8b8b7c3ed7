using UnityEngine;

public class BattleFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Hero cards Hero0..Hero4, each tapped to cast the hero's active skill.
    /// </summary>
    public BattleHeroScript[] HeroScript;
    public UIEventListener[] HeroListener;
    public UILabel WaveLabel;
    public UILabel CoinLabel;
    public GameObject SkillMaskObj;
    /// <summary>
    /// Chest template, cloned where a monster dropped items.
    /// </summary>
    public BattleChestScript ChestScript;
    public GameObject LoseObj;
    public UIEventListener BtnLoseExitListener;
}
