/*
 * Widget references for StageHintFrame: back and background listeners, four difficulty entries
 * with matching count labels, the SurplusCountLabel and CoolDown labels, the title, description
 * and award grid, and the sprites swapped by difficulty.
 */
using UnityEngine;

public class StageHintFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;
    public UIEventListener ColliderPanListener;

    public GameObject OpenObj;
    public UIEventListener DifficultyItem1Listener;
    public UIEventListener DifficultyItem2Listener;
    public UIEventListener DifficultyItem3Listener;
    public UIEventListener DifficultyItem4Listener;
    public UILabel ProwCount1Label;
    public UILabel ProwCount2Label;
    public UILabel ProwCount3Label;
    public UILabel ProwCount4Label;
    public UILabel SurplusCountLabel;
    public UILabel CoolDown;

    public GameObject UnOpenObj;
    public UILabel OpenTimeLabel;
    public UILabel TitleLabel;
    public UILabel DescLabel;
    public UIGrid AwardGridGrid;

    /// <summary>
    /// Background sprites swapped by the group's difficulty.
    /// </summary>
    public SpriteNameScript[] replaceSprite;
}
