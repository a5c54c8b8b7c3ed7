/*
 * Holds references to the widgets of one player's detail panel, for other code to fill.
 */
using UnityEngine;

internal class ArenaPlayerInfoFrameNGUI : MonoBehaviour
{
    public UIEventListener ClickPanListener;
    public UILabel ComBatCountLabel;
    public UIGrid HeroGridGrid;
    public UILabel LabNameLabel;
    public UILabel LabLvLabel;
    public UITexture PlayerIconTexture;
    public UILabel RankNumLabel;
    public UILabel WinCountLabel;
}
