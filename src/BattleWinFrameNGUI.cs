/*
 * References to the battle-win screen's NGUI widgets: stars, coin, experience and level labels,
 * experience bar, hero and item slots, and replay and exit buttons.
 */
using UnityEngine;

public class BattleWinFrameNGUI : MonoBehaviour
{
    public GameObject WinObj;
    public GameObject[] WinStarObj;
    public UILabel CoinLabel;
    public UILabel ExpLabel;
    public UILabel LvLabel;
    public UISprite ExpBarFGSprite;
    public BattleWinHeroScript[] WinHeroScript;
    public ItemIconScript[] WinItemScript;
    public UIEventListener BtnReplayListener;
    public UIEventListener BtnExitListener;
}
