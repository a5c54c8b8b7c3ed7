/*
 * Public widget references for a popup with close and use buttons, a cost object, and VIP, daily,
 * gold, coin and gain labels; it has no logic of its own.
 */
using UnityEngine;

public class MakeCoinFrameNGUI : MonoBehaviour
{
    public GameObject MainObj;
    public UIEventListener BtnCloseListener;
    public UIEventListener BtnUseListener;
    public GameObject CostObj;
    public UILabel LabVIPLabel;
    public UILabel LabDailyLabel;
    public UILabel LabGoldLabel;
    public UILabel LabCoinLabel;
    public UILabel LabGetLabel;
    /// <summary>
    /// Its parent is the crit popup.
    /// </summary>
    public UISprite CritSprite;
}
