/*
 * Keeps references to the arena explanation panel's widgets. Both arrays start with six slots,
 * which Unity's serialized values replace.
 */
using UnityEngine;

internal class ArenaExplainFrameNGUI : MonoBehaviour
{
    // 关闭按钮
    public UIEventListener BtnBackListener;
    public UIGrid AwardGrid;   // 我的奖励
    public ArenaAwardScript AwardScript;
    public UILabel ContentLabel;
    public UIGrid TopsGrid;
    public UILabel RankLabel;

    public UIGrid[] TopAwardsGrid = new UIGrid[6];
    public ArenaAwardScript[] TopAwardsScript = new ArenaAwardScript[6];
}
