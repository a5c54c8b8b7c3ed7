/*
 * Holds references to the hall screen's NGUI widgets, grouped as the top bar, the menu, the
 * dragged background with its clickable pans, and the unlock popup. As public fields of a
 * MonoBehaviour they are set in the Unity inspector and stay null if not wired. The class has no
 * logic of its own, so the code that uses these fields attaches the handlers and fills the labels.
 */
using UnityEngine;

public class HallFrameNGUI : MonoBehaviour
{
    #region top bar
    public GameObject TopPanelObj;
    public UISprite HeadBGSprite;
    public UISprite HeadBGLvSprite;
    public UITexture PlayerIconTexture;
    public UILabel PlayerNameLabel;
    public UILabel PlayerLevelLabel;
    public UISprite NameBGSprite;
    public GameObject VipObj;
    public UILabel VIPLevelLabel;
    public UILabel CoinLabel;
    public UILabel GoldLabel;
    public UILabel VigorLabel;
    /// <summary>
    /// Each UIEventListener is the NGUI component whose delegates, such as onClick as ItemBagFrame
    /// sets it, receive the widget's events.
    /// </summary>
    public UIEventListener VigorBGListener;
    public UIEventListener BtnAddVigorListener;
    public UIEventListener BtnAddCoinListener;
    public UIEventListener BtnAddGoldListener;
    public UIEventListener BtnRechargeListener;
    public UIEventListener BtnSignListener;
    public UIEventListener BtnToolBarListener;
    public UIEventListener BtnBackListener;
    public UISprite HintSignSprite;
    #endregion

    #region menu
    public UIEventListener BtnMenuListener;
    public GameObject MenuBarObj;
    public GameObject MenuMaskObj;
    public UIEventListener BtnHeroListener;
    public UIEventListener BtnEquipListener;
    public UIEventListener BtnFlagListener;
    public UIEventListener BtnTaskListener;
    public UIEventListener BtnDailyListener;
    public UISprite MenuHintSprite;
    public UISprite HeroHintSprite;
    public UISprite EquipHintSprite;
    public UISprite FlagHintSprite;
    public UISprite HintPointSprite;
    public UISprite HintDailySprite;
    #endregion

    #region background
    public GameObject BGRootObj;
    /// <summary>
    /// Takes drags over the background, separate from the pan listeners under ComponentsObj.
    /// </summary>
    public UIEventListener BGDragColliderListener;
    /// <summary>
    /// Its children are the function pans below.
    /// </summary>
    public GameObject ComponentsObj;
    public UIEventListener PanBattleListener;
    public UIEventListener PanArenaListener;
    public UIEventListener PanMailboxListener;
    public UIEventListener PanEquipEnchantingListener;
    public UIEventListener PanEquipComposeListener;
    public UIEventListener PanCavernsoOfTimeListener;
    public UIEventListener PanHeroTRWFListener;
    public UIEventListener PanHeroChallengeListener;
    public UIEventListener PanBlackMarketListener;
    public UIEventListener PanGoblinListener;
    public UIEventListener PanTreasureboxListener;
    public UIEventListener PanShopListener;
    public UIEventListener PanBossListener;
    /// <summary>
    /// These two hint sprites belong to the background group, beside the treasure box and mailbox
    /// pans.
    /// </summary>
    public UISprite HintTreasureBoxSprite;
    public UISprite HintMailSprite;
    #endregion

    #region unlock popup
    public UIEventListener UnlockListener;
    public UILabel UnlockLabLabel;
    public UISprite UnlockImgSprite;
    #endregion
}
