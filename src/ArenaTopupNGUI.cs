/*
 * References to one close button and four labels, filled by other code.
 */
using UnityEngine;

internal class ArenaTopupNGUI : MonoBehaviour
{
    public UIEventListener BtnCloseListener;
    public UILabel TopUpLabel;
    public UILabel BonusCountLabel;
    public UILabel RankOldLabel;
    public UILabel RankNowLabel;
}
