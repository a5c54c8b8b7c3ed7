using UnityEngine;

public class HeroBagFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Its parent is the scrolled panel.
    /// </summary>
    public UIGrid HerosGrid;
    /// <summary>
    /// Hero card template, cloned once per hero under HerosGrid.
    /// </summary>
    public BagHeroScript HeroTmpScript;
}
