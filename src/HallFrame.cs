/*
 * Drives the main hall screen: it wires every hall button, keeps the open sub-screens on
 * HallState.UIStack, and lays out the hall for whichever screen is on top. Each entry point goes
 * through the static ActiveFrame, which may close other frames, opens or refreshes the target, and
 * pushes its UI data. ClickBack pops the stack and RefreshMisc re-lays out the hall. Level gates
 * come from a name-to-level table built in Init and read by CheckFuncLv, ShowBGOnly and the unlock
 * banner. LateUpdate eases a rotating background toward a target set by dragging or by a hint
 * destination, and draws the vigor tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityFramework;
using UnityFramework.Runtime;
using tutorial;
using UnityFramework.Resource;

internal class HallFrame : BaseFrame
{
    /// <summary>
    /// Bounds, in degrees around Z, of the background rotation; the 0..1 percent fields map
    /// linearly onto this 69.45-degree span.
    /// </summary>
    private const float BG_MIN_ROT = -27.6f;
    private const float BG_MAX_ROT = 41.85f;

    /// <summary>
    /// Static so it can be set by ClickBack(bool) before a back press pops the team screen;
    /// ClickBack reads it once and resets it to false.
    /// </summary>
    private static bool _isWillIntoBattle;

    /// <summary>
    /// Whether the menu bar is expanded; the menu button toggles it and the arrow sprite follows
    /// it.
    /// </summary>
    private bool _showMenu = true;
    /// <summary>
    /// True while the vigor background is held down; LateUpdate rebuilds the tooltip each frame
    /// only while this is set.
    /// </summary>
    private bool _showTooltip;
    /// <summary>
    /// Set by ShowBGOnly; while true, background drags are ignored.
    /// </summary>
    private bool _showBGOnly;
    /// <summary>
    /// Function name waiting to be announced by ShowUnlock on the next RealRefresh; empty means no
    /// banner.
    /// </summary>
    private string _unlockName = string.Empty;
    /// <summary>
    /// Set once a drag moves past a tiny threshold and cleared on the next press, so hall panels
    /// can ignore the click that ends a drag.
    /// </summary>
    private bool _isDraging;

    /// <summary>
    /// Current background rotation as a 0..1 fraction of the span; eased toward bgToRotPercent in
    /// LateUpdate.
    /// </summary>
    private float bgRotPercent;
    /// <summary>
    /// Target rotation fraction, changed by drags, by RotToHintObj and by the edge nudge in
    /// LateUpdate.
    /// </summary>
    private float bgToRotPercent;

    /// <summary>
    /// Maps each hall function's display text to its button listener; filled in Init and walked by
    /// ShowBGOnly to show, hide and recolor buttons.
    /// </summary>
    private Dictionary<string, UIEventListener> _hallFuncDic = new Dictionary<string, UIEventListener>();
    /// <summary>
    /// Maps a function's display text to the level id at which it opens, built from LevelConfig in
    /// Init.
    /// </summary>
    private Dictionary<string, int> _hallFuncOpenLv = new Dictionary<string, int>();

    public HallFrame()
        : base(FrameID.HALL_FRAME, "HallFrame")
    {
    }

    /// <summary>
    /// Looks the view component up on each access; null when the frame object does not exist yet,
    /// which is why most methods check it first.
    /// </summary>
    private HallFrameNGUI Script
    {
        get
        {
            if (FrameObj)
                return FrameObj.GetComponent<HallFrameNGUI>();
            else
                return null;
        }
    }

    /// <summary>
    /// Null whenever the registered hall state is not a HallState.
    /// </summary>
    private HallState HallState
    {
        get { return App.State.GetState(StateID.HALL_STATE) as HallState; }
    }

    /// <summary>
    /// Starting rotation fraction used by Active; traced through LateUpdate's mapping, 0.39740822 *
    /// 69.45 - 27.6 comes to about 0 degrees.
    /// </summary>
    private float BGStartRotPercent
    {
        get
        {
            return 0.39740822f;
        }
    }

    /// <summary>
    /// Runs all wiring only when the view exists, then always calls base.Init. The function tables
    /// are filled with Dictionary.Add, so Init must run once per instance.
    /// </summary>
    public override void Init()
    {
        if (Script)
        {
            // Takes the first BoxCollider under the menu mask, inactive ones included, and makes a
            // click on it collapse the menu.
            var boxCldr = Script.MenuMaskObj.GetComponentsInChildren<BoxCollider>(true)[0];
            if (boxCldr)
            {
                var maskListener = boxCldr.gameObject.GetComponent<UIEventListener>();
                if (!maskListener)
                {
                    maskListener = boxCldr.gameObject.AddComponent<UIEventListener>();
                }
                maskListener.onClick = (go1) => {
                    ShowMenu(false);
                };
            }

            Script.BtnBackListener.onClick = (go) =>
            {
                ClickBack();
            };
            // The head background gets a collider and listener added here so it can receive clicks
            // and open the player info frame.
            var headBG = Script.HeadBGSprite.gameObject;
            headBG.AddComponent<BoxCollider>();
            UIEventListener onHeadClick = headBG.AddComponent<UIEventListener>();
            onHeadClick.onClick = (go) =>
            {
                App.UI.Active(FrameID.PLAYER_INFO_FRAME);
            };
            Script.BtnAddCoinListener.onClick = (go) =>
            {
                // The key checked here is the same text that registers the add-coin button in
                // _hallFuncDic, so the button is level-gated like the hall panels.
                if (!CheckFuncLv(TextConfig.dic[3106].value))
                    return;
                ActiveFrame(new UIData(FrameID.MAKE_COIN_FRAME), false);
            };
            // Both buttons share one handler; passing false keeps the current stack and pushes the
            // recharge screen on top.
            Script.BtnRechargeListener.onClick = Script.BtnAddGoldListener.onClick = (go) =>
            {
                ActiveFrame(new RechargeData(false), false);
            };
            Script.UnlockListener.onClick = (go) =>
            {
                Script.UnlockListener.gameObject.SetActive(false);
                // Hides the unlock banner, then tells the tutorial system this frame's ID so a
                // waiting tutorial step can advance.
                Singleton<TutorialManager>.Get().SendEvent(new EventDefault((int) ID));
            };
            Script.BtnSignListener.onClick = (go) =>
            {
                ActiveFrame(new UIData(FrameID.SIGN_FRAME), false);
            };
            Script.BtnMenuListener.onClick = (go) =>
            {
                ShowMenu(!_showMenu);
            };
            Script.BtnHeroListener.onClick = (go) =>
            {
                // Resets the hero bag's scroll position before opening it, when that frame already
                // exists.
                HeroBagFrame heroBagFrame = App.UI.GetFrame(FrameID.HERO_BAG_FRAME) as HeroBagFrame;
                if (heroBagFrame != null)
                {
                    heroBagFrame.ResetScrollViewValue();
                }
                // The one-argument ActiveFrame clears the stack, so this screen replaces whatever
                // was open.
                ActiveFrame(new UIData(FrameID.HERO_BAG_FRAME));
            };
            Script.BtnEquipListener.onClick = (go) =>
            {
                ActiveFrame(new ItemBagData(false));
            };
            Script.BtnFlagListener.onClick = (go) =>
            {
                ActiveFrame(new ItemBagData(true));
            };
            Script.BtnTaskListener.onClick = (go) =>
            {
                ActiveFrame(new TaskFrameData(TaskFrame.Type.Common));
            };
            Script.BtnDailyListener.onClick = (go) =>
            {
                ActiveFrame(new TaskFrameData(TaskFrame.Type.Daily));
            };
            Script.PanEquipEnchantingListener.onClick = (go) =>
            {
                // Each hall panel handler returns early while _isDraging is true, so releasing a
                // background drag over a panel does not open it.
                if (_isDraging)
                    return;
                if (!CheckFuncLv(TextConfig.dic[3108].value))
                    return;
                ActiveFrame(new UIData(FrameID.EQUIP_ENHANCE_FRAME));
            };
            Script.PanEquipComposeListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                ActiveFrame(new UIData(FrameID.EQUIP_EXIBITION_FRAME));
                AudioMgr.PlaySE("flip_book");
            };
            Script.PanBattleListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                var stageIfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
                if(stageIfoFrame != null)
                {
                    // -1 is written before opening so the stage screen gets no preselected stage
                    // from an earlier visit.
                    stageIfoFrame.PointStageId = -1;
                }
                ActiveFrame(new StageInfoData(StageInfoFrame.Type.Common, StageInfoFrame.State.Stage));
            };
            Script.PanArenaListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                if(!CheckFuncLv(TextConfig.dic[3105].value))
                    return;
                ActiveFrame(new UIData(FrameID.ARENA_FRAME));
            };
            Script.PanMailboxListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                ActiveFrame(new UIData(FrameID.EMAIL_FRAME));
            };
            Script.PanCavernsoOfTimeListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                if(!CheckFuncLv(TextConfig.dic[3107].value))
                    return;
                ActiveFrame(new StageInfoData(StageInfoFrame.Type.CavernsOfTime, StageInfoFrame.State.StageGroup));
            };
            Script.PanHeroTRWFListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                if(!CheckFuncLv(TextConfig.dic[3111].value))
                    return;
                ActiveFrame(new StageInfoData(StageInfoFrame.Type.Expedition, StageInfoFrame.State.StageGroup));
                
            };
            Script.PanBlackMarketListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                OpenShop(ShopProp.ShopType.black);
            };
            Script.PanGoblinListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                OpenShop(ShopProp.ShopType.goblin);
            };
            Script.PanTreasureboxListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                ActiveFrame(new UIData(FrameID.TREASURE_FRAME));
            };
            Script.PanShopListener.onClick = (go) =>
            {
                // Same guards as the other panels, written as one condition: not dragging, then
                // level check.
                if (!_isDraging && CheckFuncLv(TextConfig.dic[3104].value))
                    OpenShop(ShopProp.ShopType.normal);
            };
            Script.PanHeroChallengeListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                if(!CheckFuncLv(TextConfig.dic[3109].value))
                    return;
				ActiveFrame(new StageInfoData(StageInfoFrame.Type.Trials, StageInfoFrame.State.StageGroup));
            };
            Script.PanBossListener.onClick = (go) =>
            {
                if (_isDraging)
                    return;
                // The boss panel only shows a message; it opens no frame.
                App.UI.ErrorMsg(TextConfig.dic[2504].value);
            };
            Script.BtnToolBarListener.onClick = (go) =>
            {
                // Visibility comes from the platform layer; the click asks the platform to show
                // its toolbar.
                App.PlatMgr.platFuc.ShowToolBar(true);
            };
            (Script.BtnToolBarListener).gameObject.SetActive(App.PlatMgr.platFuc.isShowToolBarButton());

            #region 初始化并缓存功能的按钮

            // Keys are the configured display texts, so the same strings serve as lookup keys,
            // button captions, gate checks and unlock banner names.
            _hallFuncDic.Add(TextConfig.dic[3100].value, Script.PanTreasureboxListener);
            _hallFuncDic.Add(TextConfig.dic[3101].value, Script.PanBattleListener);
            _hallFuncDic.Add(TextConfig.dic[3102].value, Script.PanMailboxListener);
            _hallFuncDic.Add(TextConfig.dic[3103].value, Script.PanEquipComposeListener);
            _hallFuncDic.Add(TextConfig.dic[3104].value, Script.PanShopListener);
            _hallFuncDic.Add(TextConfig.dic[3105].value, Script.PanArenaListener);
            _hallFuncDic.Add(TextConfig.dic[3106].value, Script.BtnAddCoinListener);
            _hallFuncDic.Add(TextConfig.dic[3107].value, Script.PanCavernsoOfTimeListener);
            _hallFuncDic.Add(TextConfig.dic[3108].value, Script.PanEquipEnchantingListener);
            _hallFuncDic.Add(TextConfig.dic[3109].value, Script.PanHeroChallengeListener);
            _hallFuncDic.Add(TextConfig.dic[3110].value, Script.PanGoblinListener);
            _hallFuncDic.Add(TextConfig.dic[3111].value, Script.PanHeroTRWFListener);
            _hallFuncDic.Add(TextConfig.dic[3112].value, Script.PanBlackMarketListener);
            _hallFuncDic.Add(TextConfig.dic[3113].value, Script.PanBossListener);

            // Each level lists the functions it opens; every name may appear in only one level,
            // since Add rejects a repeat key.
            for (int i = 0; i < LevelConfig.arr.Count; i++)
            {
                var item = LevelConfig.arr[i];
                if (item.activeFuncs.Length > 0)
                {
                    for (int j = 0; j < item.activeFuncs.Length; j++)
                    {
                        _hallFuncOpenLv.Add(item.activeFuncs[j], item.id);
                    }
                }
            }
            #endregion

            // Pressing shows the tooltip through LateUpdate; releasing clears the flag and hides
            // the tooltip at once.
            Script.VigorBGListener.onPress = (go, isPress) =>
            {
                _showTooltip = isPress;
                if (!_showTooltip)
                    App.UI.HideTooltip();
            };
            Script.BtnAddVigorListener.onClick = (go) =>
            {
                
                // Today's purchase count picks the price row, capped at the last row. With 3 rows
                // and DailyVigor 5, Math.Min(5, 2) gives key 2.
                PurchaseConfig buyItem = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyVigor, PurchaseConfig.arr.Count - 1)];
                // Purchases left today = VIP limit minus purchases made. With vigorCount 6 and
                // DailyVigor 2, the second argument reads "4/6" (subtraction runs before the
                // string joins).
                if (App.Prop.Player.VIPConf.vigorCount > App.Prop.Player.DailyVigor)
                {
                    string strRichText = TextConfig.dic[2000].value;
                    // Replace turns literal backslash-n sequences in the configured text into real
                    // line breaks before the yes/no dialog shows it.
                    MsgFrame.ActiveYesNo(string.Format(strRichText, buyItem.energyPrice, App.Prop.Player.VIPConf.vigorCount - App.Prop.Player.DailyVigor + "/" + App.Prop.Player.VIPConf.vigorCount).Replace(@"\n", "\n"), () =>
                    {
                        App.RPC.Remote.buyEnergy();
                    }, null);
                }
                else
                {
                    // Once the VIP limit is reached, the dialog offers to open the recharge screen
                    // on top of the current stack instead of buying.
                    MsgFrame.ActiveFrame(string.Format(TextConfig.dic[2012].value, App.Prop.Player.DailyVigor), MsgFrame.MsgType.MSG_YESNO, () =>
                    {
                        ActiveFrame(new RechargeData(true), false);
                    }, null, TextConfig.dic[2004].value, true);
                }
            };
            // The background collider and every child of ComponentsObj get drag handlers, so
            // dragging on a panel also rotates the background.
            AddDragEvent(Script.BGDragColliderListener);
            foreach (Transform child in Script.ComponentsObj.transform)
            {
                AddDragEvent(child.gameObject.GetComponent<UIEventListener>());
            }
            // In local test builds a DebugBattle component is attached to the app object once.
            if (SysConf.LOCAL_TEST && App.Instance.GetComponent<DebugBattle>() == null)
                App.Instance.gameObject.AddComponent<DebugBattle>();

            // Registers listeners under string ids so the tutorial system can point at these
            // buttons.
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnBackListener, "hall_return");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanTreasureboxListener, "treasure_box");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanBattleListener, "enter_battle");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanArenaListener, "enter_pvp");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanEquipEnchantingListener, "enter_equip_enhance");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanHeroTRWFListener, "enter_hero_TRWF");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanCavernsoOfTimeListener, "enter_caverns_of_time");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnAddCoinListener, "enter_add_coin");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnMenuListener, "main_menu");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnHeroListener, "enter_hero_bag");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnEquipListener, "enter_equip_bag");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnFlagListener, "enter_item_flag");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnTaskListener, "enter_task");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.PanHeroChallengeListener, "enter_hero_challenge");
        }
        base.Init();
    }

    /// <summary>
    /// After the base refresh, sets the inherited _needFresh flag; the actual UI update lives in
    /// RealRefresh.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        _needFresh = true;
    }

    /// <summary>
    /// Accepts only names present in the level table; other names leave any pending banner
    /// unchanged.
    /// </summary>
    public void SetUnlockName(string name)
    {
        if (_hallFuncOpenLv.ContainsKey(name))
            _unlockName = name;
    }

    /// <summary>
    /// Picks the first function whose open level equals level. Dictionary order is not defined, so
    /// if several functions open at the same level only one is announced, and which one is not
    /// fixed.
    /// </summary>
    public void SetUnlockLevel(int level)
    {
        foreach (var item in _hallFuncOpenLv.Keys)
        {
            if (_hallFuncOpenLv[item] == level)
            {
                _unlockName = item;
                break;
            }
        }
    }

    /// <summary>
    /// Sends tutorial events that target the menu button, fills the player header, then runs the
    /// hint, layout and unlock steps in that order.
    /// </summary>
    protected override void RealRefresh()
    {
        if (Script != null)
        {
            if (App.Prop.HasHeroCanCall())
                Singleton<TutorialManager>.Get().SendEvent(new HeroCanCall(Script.BtnMenuListener));
            if (App.HintManager.ContainsThisTypeHint(HintType.CanEquip))
                Singleton<TutorialManager>.Get().SendEvent(new HeroCanEquip(Script.BtnMenuListener));
            if (App.HintManager.ContainsThisTypeHint(HintType.FinishMission))
                Singleton<TutorialManager>.Get().SendEvent(new MissionFinish(Script.BtnMenuListener));
            // Keeps the menu arrow sprite in step with _showMenu, matching ShowMenu.
            Script.BtnMenuListener.GetComponentsInChildren<UISprite>(true)[0].spriteName = _showMenu ? "jiantou_kai" : "jiantou_guan";

            Script.PlayerNameLabel.text = App.Prop.Player.Name;
            Script.PlayerLevelLabel.text = App.Prop.Player.Level.ToString();
            Script.CoinLabel.text = App.Prop.Player.Coin.ToString();
            Script.GoldLabel.text = App.Prop.Player.Gold.ToString();
            // Any VIP level above 0 switches the name bar, head frame and level bar to the second
            // sprite set.
            Script.NameBGSprite.spriteName = App.Prop.Player.VIP > 0 ? "dengji_bar_2" : "dengji_bar_1";
            Script.HeadBGSprite.spriteName = App.Prop.Player.VIP > 0 ? "tx_2" : "tx_1";
            Script.HeadBGLvSprite.spriteName = App.Prop.Player.VIP > 0 ? "dengji_bar_2" : "dengji_bar_1";
            // The name bar is hidden while the player has no name.
            Script.NameBGSprite.enabled = !string.IsNullOrEmpty(App.Prop.Player.Name);
            Script.VIPLevelLabel.text = App.Prop.Player.VIP.ToString();
            Script.VipObj.SetActive(App.Prop.Player.VIP > 0);
            SetPlayerIcon(App.Prop.Player.Icon);
            RefreshHint();
            RefreshMisc();
            ShowUnlock();
        }
    }

    public void RefreshHint()
    {
        if (Script)
        {
            // The hero dot lights for any of three hero-related hint types.
            Script.HeroHintSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.CanEquip) || App.HintManager.ContainsThisTypeHint(HintType.CanStarUp) || App.HintManager.ContainsThisTypeHint(HintType.CanUpgradeUp);
            Script.HintPointSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.FinishMission);
            Script.HintDailySprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.Activity);
            // Equipment and flag dots are always switched off here.
            Script.EquipHintSprite.enabled = false;
            Script.FlagHintSprite.enabled = false;
            // The menu dot summarizes the hero, mission and daily dots, so it must be set after
            // them.
            Script.MenuHintSprite.enabled = Script.HeroHintSprite.enabled || Script.HintPointSprite.enabled|| Script.HintDailySprite.enabled;
            Script.HintTreasureBoxSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.FreeGacha);
            Script.HintMailSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.UnReadMail);
            Script.HintSignSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.DailySign);
        }
    }

    public void SetHintTreasureBoxEnable(bool flag)
    {
        // Writes the sprite flag only when it would change.
        if (Script && flag != Script.HintTreasureBoxSprite.enabled)
            Script.HintTreasureBoxSprite.enabled = flag;
    }

    public void SetHintMailBoxEnable(bool flag)
    {
        if (Script)
            Script.HintMailSprite.enabled = flag;
    }

    /// <summary>
    /// Shows the unlock banner once for the pending name, then clears it. A name matching no branch
    /// keeps the previous icon sprite.
    /// </summary>
    private void ShowUnlock()
    {
        if (!string.IsNullOrEmpty(_unlockName))
        {
            Script.UnlockListener.gameObject.SetActive(true);
            Script.UnlockLabLabel.text = TextConfig.dic[3180].value + _unlockName;
            if (_unlockName == TextConfig.dic[3104].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_shangdian";
            }
            else if (_unlockName == TextConfig.dic[3114].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_jineng";
            }
            else if (_unlockName == TextConfig.dic[3105].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_jjc";
            }
            else if (_unlockName == TextConfig.dic[3115].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_jingying";
            }
            else if (_unlockName == TextConfig.dic[3106].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_qianbi";
            }
            else if (_unlockName == TextConfig.dic[3107].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_shiguang";
            }
            else if (_unlockName == TextConfig.dic[3108].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_fumo";
            }
            else if (_unlockName == TextConfig.dic[3109].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_shilian";
            }
            else if (_unlockName == TextConfig.dic[3111].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_yuanzheng";
            }
            else if (_unlockName == TextConfig.dic[3110].value)
            {
                // The goblin and black market entries replace the banner text with a different
                // prefix (key 3181) from the one set above.
                Script.UnlockImgSprite.spriteName = "icon_goblin";
                Script.UnlockLabLabel.text = TextConfig.dic[3181].value + _unlockName;
            }
            else if (_unlockName == TextConfig.dic[3112].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_heishi";
                Script.UnlockLabLabel.text = TextConfig.dic[3181].value + _unlockName;
            }
            // Resizes the sprite to its new image's native size, since the icons differ.
            Script.UnlockImgSprite.MakePixelPerfect();

            // Clearing the name makes the banner a one-shot until SetUnlockName or SetUnlockLevel
            // runs again.
            _unlockName = string.Empty;
        }
    }

    /// <summary>
    /// Toggles the recharge button, sign button and the parent of the player name label together.
    /// </summary>
    private void ShowMisc(bool show)
    {
        NGUITools.SetActive(Script.BtnRechargeListener.gameObject, show);
        NGUITools.SetActive(Script.BtnSignListener.gameObject, show);
        NGUITools.SetActive(Script.PlayerNameLabel.transform.parent.gameObject, show);
    }

    private void ShowBack(bool show)
    {
        NGUITools.SetActive(Script.BtnBackListener.gameObject, show);
    }

    /// <summary>
    /// Shows or hides every cached hall function and recolors the captions. In background-only mode
    /// only the 3106 entry stays visible; the goblin and black market entries also need their shop
    /// open.
    /// </summary>
    private void ShowBGOnly(bool showBGOnly)
    {
        _showBGOnly = showBGOnly;
        foreach (var item in _hallFuncDic.Keys)
        {
            var active = !showBGOnly || item == TextConfig.dic[3106].value;
            if (item == TextConfig.dic[3110].value)
            {
                active &= App.Prop.IsShopOpened(ShopProp.ShopType.goblin);
            }
            else if (item == TextConfig.dic[3112].value)
            {
                active &= App.Prop.IsShopOpened(ShopProp.ShopType.black);
            }
            _hallFuncDic[item].gameObject.SetActive(active);
            if (active)
            {
                // Open when the player's level has reached the function's open level; a function
                // missing from the level table counts as not open.
                var isOpen = _hallFuncOpenLv.ContainsKey(item) ? _hallFuncOpenLv[item] <= App.Prop.Player.Level : false;
                var lab = _hallFuncDic[item].GetComponentInChildren<UILabel>();
                if (lab)
                {
                    // The caption takes one of two color tags, first for open and second for
                    // locked, followed by the function name.
                    lab.text = (isOpen ? "[ffdc14]" : "[e1cda0]") + item;
                }
            }
        }
    }

    private void ShowTitle(bool show)
    {
        NGUITools.SetActive(Script.TopPanelObj, show);
    }

    /// <summary>
    /// Collapses the menu bar by tweening its Y scale to 0 over 0.2 seconds, or restores it to full
    /// scale.
    /// </summary>
    private void ShowMenu(bool show)
    {
        _showMenu = show;
        Script.BtnMenuListener.GetComponentsInChildren<UISprite>(true)[0].spriteName = show ? "jiantou_kai" : "jiantou_guan";
        Hashtable args = iTween.Hash("time", 0.2,
                     "scale", show ? Vector3.one : new Vector3(1, 0, 1),
                     "easetype", show ? iTween.EaseType.easeOutBack : iTween.EaseType.easeInBack);
        iTween.ScaleTo(Script.MenuBarObj, args);
        // The click mask is shown only while a sub-screen is stacked and the menu is open;
        // clicking it collapses the menu.
        Script.MenuMaskObj.SetActive(HallState.UIStack.Count > 0 && _showMenu);
    }

    private void ShowMenuBtn(bool show)
    {
        Script.BtnMenuListener.gameObject.SetActive(show);
    }

    /// <summary>
    /// The default for hall buttons clears the stack, so the new screen becomes the only entry.
    /// </summary>
    private void ActiveFrame(UIData data)
    {
        ActiveFrame(data, true);
    }

    /// <summary>
    /// Loads the icon texture asynchronously and, when it arrives, builds a masked material for it.
    /// </summary>
    public void SetPlayerIcon(string icon)
    {
        if (Script)
        {
            // Reads the mask texture from the current material before the request, so the new
            // material can reuse it.
            Texture maskTex = Script.PlayerIconTexture.material.GetTexture("_MaskTex");
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, icon + ".bundle"),
                (tex) => {
                    Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"), " iconMask");
                    if (mat != null)
                    {
                        mat.SetTexture("_MaskTex", maskTex);
                        Script.PlayerIconTexture.material = mat;
                    }
                });
        }
    }

    /// <summary>
    /// Lays out the hall for the screen on top of HallState.UIStack; an empty stack counts as
    /// FrameID.UNKNOWN, the bare hall.
    /// </summary>
    public void RefreshMisc()
    {
        if (Script)
        {
            FrameID activedFrameId = FrameID.UNKNOWN;
            if (HallState.UIStack.Count > 0)
            {
                activedFrameId = HallState.UIStack[HallState.UIStack.Count - 1].ID;
            }
            switch (activedFrameId)
            {
                case FrameID.UNKNOWN:
                    // On the bare hall the menu opens only when GetTutorialCount returns 0.
                    ShowMenu(Singleton<TutorialManager>.Get().GetTutorialCount() == 0);
                    ShowMenuBtn(true);
                    ShowMisc(true);
                    ShowTitle(true);
                    ShowBack(false);
                    ShowBGOnly(false);
                    break;
                case FrameID.HERO_HINT_FRAME:
                case FrameID.HERO_INFO_FRAME:
                case FrameID.EQUIP_HINT_FRAME:
                case FrameID.EMAIL_FRAME:
                case FrameID.EQUIP_ENHANCE_FRAME:
                case FrameID.EQUIP_EXIBITION_FRAME:
                case FrameID.TEAM_FRAME:
                    // These screens get only the back button over a background-only hall: menu,
                    // header extras and title are hidden.
                    ShowMenu(false);
                    ShowMenuBtn(false);
                    ShowMisc(false);
                    ShowTitle(false);
                    ShowBack(true);
                    ShowBGOnly(true);
                    break;
                case FrameID.SHOP_FRAME:
                    var shopFrame = App.UI.GetFrame(FrameID.SHOP_FRAME) as ShopFrame;
                    ShowMenu(false);
                    ShowMenuBtn(true);
                    ShowMisc(false);
                    // The title bar stays for the normal, goblin and black shops and is hidden for
                    // any other shop type.
                    ShowTitle(shopFrame.UIData.ShopType == ShopProp.ShopType.normal || shopFrame.UIData.ShopType == ShopProp.ShopType.goblin || shopFrame.UIData.ShopType == ShopProp.ShopType.black);
                    ShowBack(true);
                    ShowBGOnly(true);
                    break;
                // The sign screen keeps the title but hides the back button, so it is left another
                // way.
                case FrameID.SIGN_FRAME:
                    ShowMenu(false);
                    ShowMenuBtn(false);
                    ShowMisc(false);
                    ShowTitle(true);
                    ShowBack(false);
                    ShowBGOnly(true);
                    break;
                default:
                    ShowMenu(false);
                    ShowMenuBtn(true);
                    ShowMisc(false);
                    ShowTitle(true);
                    ShowBack(true);
                    ShowBGOnly(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Opens a screen from the hall. Other frames are closed first when NeedDeActiveAll lists the
    /// target; an already active frame gets new data and a refresh instead of a second activation.
    /// With clearStack false, the entry stacks on top of the current one.
    /// </summary>
    public static void ActiveFrame(UIData data, bool clearStack)
    {
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState != null)
        {
            if (NeedDeActiveAll(data.ID))
            {
                App.UI.DeActiveAll(data.ID, FrameID.HALL_FRAME);
            }
            // The frame is taken from App.UI by ID, so this relies on every frame passed here
            // being registered.
            BaseFrame frame = App.UI.GetFrame(data.ID);
            if (!frame.Actived)
            {
                App.UI.Active(data);
            }
            else
            {
                frame.ResetUIData(data);
                frame.Refresh();
            }
            if (clearStack)
            {
                if (hallState.UIStack.Count > 0)
                    hallState.UIStack.Clear();
            }
            // Pushes what GetUIData().Clone() returns, after the frame took the new data, so the
            // stack entry matches what was shown.
            hallState.UIStack.Add(frame.GetUIData().Clone());
            // The hall re-lays itself out only when it is currently active.
            var hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
            if (hallFrame != null)
            {
                hallFrame.RefreshMisc();
            }
        }
    }

    /// <summary>
    /// When the UI's hint destination is a direct child of ComponentsObj, aims the background at it
    /// and returns true; otherwise leaves the target alone and returns false.
    /// </summary>
    private bool RotToHintObj()
    {
        if (App.UI.HintDest)
        {
            GameObject go = null;
            foreach (Transform child in Script.ComponentsObj.transform)
            {
                if (child.gameObject == App.UI.HintDest)
                {
                    go = child.gameObject;
                    break;
                }
            }
            if (go)
            {
                // The X position is negated before atan2. A child at (0, 100) gives atan2(100, 0)
                // = 90, rot 0, fraction (0 + 27.6) / 69.45 ≈ 0.397; a child at (-100, 100) gives
                // 45, rot -45, which clamps to 0.
                float x = -go.transform.localPosition.x;
                float y = go.transform.localPosition.y;
                float rot = Mathf.Atan2(y, x) * Mathf.Rad2Deg - 90;
                bgToRotPercent = Math.Min(1,Math.Max(0,((rot - BG_MIN_ROT) / (BG_MAX_ROT - BG_MIN_ROT))));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Static gate used by button handlers: false when the hall frame is missing, or when the
    /// function's open level exceeds the player's level, in which case it also shows a message
    /// built from the level, configured text and name.
    /// </summary>
    public static bool CheckFuncLv(string funcKey)
    {
        var hall = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hall == null)
            return false;
        if (hall._hallFuncOpenLv[funcKey] > App.Prop.Player.Level)
        {
            App.UI.ErrorMsg(hall._hallFuncOpenLv[funcKey] + TextConfig.dic[2505].value + funcKey);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets the flag read when the team screen is popped, then runs the normal back action.
    /// </summary>
    public static void ClickBack(bool isWillIntoBattle)
    {
        _isWillIntoBattle = isWillIntoBattle;
        ClickBack();
    }

    /// <summary>
    /// Drops the top stack entry only; it does not touch frames or re-lay out the hall.
    /// </summary>
    public static void PopUIStack()
    {
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState != null)
            if (hallState.UIStack.Count > 0)
                hallState.UIStack.RemoveAt(hallState.UIStack.Count - 1); 
    }

    /// <summary>
    /// Plays the back sound, asks the top screen's OnBack whether it may close, pops it if so, and
    /// then lets HallState show the remaining stack and the hall re-lay itself out.
    /// </summary>
    public static void ClickBack()
    {
        AudioMgr.PlaySE("common_back");
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState != null)
        {
            if (hallState.UIStack.Count > 0)
            {
                UIData data = hallState.UIStack[hallState.UIStack.Count - 1];
                BaseFrame frame = App.UI.GetActivedFrame(data.ID);
                // A missing frame or an OnBack that returns false leaves the entry on the stack.
                if (frame != null && frame.OnBack())
                {
                    hallState.UIStack.RemoveAt(hallState.UIStack.Count - 1);
                    // Popping the team screen releases the battle map and preloaded resources
                    // unless the flag says a battle is about to start; the flag is reset either
                    // way.
                    if (frame is TeamFrame)
                    {
                        if (!_isWillIntoBattle)
                        {
                            BattleSceneMgr.ReleaseBattleMap();
                            PreLoaderMgr.Reslease();
                        }
                        _isWillIntoBattle = false;
                    }
                }
                // Runs whenever the stack was non-empty, even if nothing was popped.
                HallState.ShowStackUIs();
            }

            var hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
            if (hallFrame != null)
            {
                hallFrame.RefreshMisc();
            }
        }
    }

    /// <summary>
    /// Lists the screens that replace the others; any frame not named here opens alongside the
    /// current ones.
    /// </summary>
    public static bool NeedDeActiveAll(FrameID frameID)
    {
        switch (frameID)
        {
            case FrameID.STAGE_INFO_FRAME:
            case FrameID.TEAM_FRAME:
            case FrameID.ARENA_FRAME:
            case FrameID.EMAIL_FRAME:
            case FrameID.EQUIP_ENHANCE_FRAME:
            case FrameID.EQUIP_EXIBITION_FRAME:
            case FrameID.TASK_FRAME:
            case FrameID.TREASURE_FRAME:
            case FrameID.SHOP_FRAME:
            case FrameID.HERO_BAG_FRAME:
            case FrameID.HERO_INFO_FRAME:
            case FrameID.ITEM_BAG_FRAME:
            case FrameID.SIGN_FRAME:
            case FrameID.RECHARGE_FRAME:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Opening any shop clears the stack; a shop that is not open shows a message instead.
    /// </summary>
    public void OpenShop(ShopProp.ShopType shopType)
    {
        if (App.Prop.IsShopOpened(shopType))
        {
            ActiveFrame(new ShopData(shopType), true);
        }
        else
        {
            App.UI.ErrorMsg(TextConfig.dic[306].value);
        }
    }
    
    /// <summary>
    /// Each frame: rebuilds the tooltip while held, updates the vigor label, eases the background
    /// rotation, and hides shop panels whose shop has closed.
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();
        if (Script)
        {
            if (_showTooltip)
            {
                StringBuilder sb = new StringBuilder();
                // RemainVigorSec is the countdown to the next point. For 200 seconds, min 3 and
                // sec 20 give "00:03:20".
                int sec = App.Prop.Player.RemainVigorSec % 60;
                int min = App.Prop.Player.RemainVigorSec / 60;
                // Full refill: the current countdown plus one interval for every further point.
                int needSecond = (App.Prop.Player.LevelConf.maxVigor - App.Prop.Player.Vigor - 1) * SysTimeConfig.arr[0].vigorTime + App.Prop.Player.RemainVigorSec;
                int recoverHour = needSecond / 3600;
                int recoverMin = needSecond / 60 % 60;
                sb.Append(TextConfig.dic[3182].value).AppendLine(App.Clock.LocalTime.ToString ("hh:mm:ss"));
                sb.Append(TextConfig.dic[3183].value).AppendLine(App.Prop.Player.DailyVigor + "/" + App.Prop.Player.VIPConf.vigorCount);
                // The countdown lines are added only while vigor is below the level maximum.
                if (App.Prop.Player.Vigor < App.Prop.Player.LevelConf.maxVigor)
                {
                    sb.Append(TextConfig.dic[3184].value).AppendLine("00:" + min.ToString("D2") + ":" + sec.ToString("D2"));
                    sb.Append(TextConfig.dic[3185].value).AppendLine(recoverHour.ToString("D2") + ":" + recoverMin.ToString("D2") + ":" + (needSecond % 60).ToString("D2"));
                    sb.Append(TextConfig.dic[3186].value).AppendLine((SysTimeConfig.arr[0].vigorTime / 60) + TextConfig.dic[3187].value);
                }
                string str = sb.ToString();
                // Drops the last character of the text, which belongs to the final AppendLine line
                // break, and shows the tooltip at a fixed position.
                App.UI.ShowTooltip(str.Substring(0, str.Length - 1), new Vector3(-100, 240, 0));
            }
            // Vigor above the maximum is shown in the first color tag, otherwise in white.
            Script.VigorLabel.text = (App.Prop.Player.Vigor > App.Prop.Player.MaxVigor ? "[50a7c3]" : "[ffffff]") + App.Prop.Player.Vigor + "[-]/" + App.Prop.Player.MaxVigor;
            // Closes a third of the remaining gap each frame: from 0 toward 0.9 the fraction goes
            // 0.3, 0.5, 0.633.
            bgRotPercent += (bgToRotPercent - bgRotPercent) / 3;
            // The angle is taken before RotToHintObj and the edge nudge run, so a target change
            // shows from the next frame.
            float rot = bgRotPercent * (BG_MAX_ROT - BG_MIN_ROT) + BG_MIN_ROT;
            // With no hint target, a target inside 0.08 of either end creeps 0.01 per frame back
            // toward the middle.
            if (!RotToHintObj())
            {
                if (bgToRotPercent < 0.08f)
                {
                    bgToRotPercent += 0.01f;
                }
                if (bgToRotPercent > 0.92f)
                {
                    bgToRotPercent -= 0.01f;
                }
            }
            Script.BGRootObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rot));

            // Hides the black market and goblin panels as soon as their shop closes; ShowBGOnly is
            // what shows them again.
            if (Script.PanBlackMarketListener.gameObject.activeInHierarchy && !App.Prop.IsShopOpened(ShopProp.ShopType.black))
            {
                Script.PanBlackMarketListener.gameObject.SetActive(false);
            }

            if (Script.PanGoblinListener.gameObject.activeInHierarchy && !App.Prop.IsShopOpened(ShopProp.ShopType.goblin))
            {
                Script.PanGoblinListener.gameObject.SetActive(false);
            }
        }
    }

    public override void Active()
    {
        base.Active();
        // Sets both current and target to the start value, so the background jumps there without
        // easing.
        bgToRotPercent = bgRotPercent = BGStartRotPercent;
    }

    /// <summary>
    /// Adds the drag handlers that rotate the background and set _isDraging.
    /// </summary>
    private void AddDragEvent(UIEventListener listener)
    {
        listener.onDrag = (go, delta) =>
        {
            if (_showBGOnly)
                return;
            // Dragging right lowers the target: 80 pixels of delta.x moves it by 0.1, and the
            // result is clamped to 0..1.
            bgToRotPercent -= delta.x / 800;
            bgToRotPercent = Math.Min(1,Math.Max(0,bgToRotPercent));
            // Any movement above 0.0001 marks a drag, which blocks the panel click that follows.
            if (Math.Abs(delta.x) > 0.0001)
                _isDraging = true;
        };

        listener.onPress = (go, isPressed) =>
        {
            // Each new press clears the drag flag, so a press without movement still counts as a
            // click.
            if (isPressed)
                _isDraging = false;
        };
    }
}
