/*
 * Drives the battle screen from BattleState. Refresh pulls the player's heroes and binds them to
 * hero cards by index, and Update eases the lagging HP bars down. The battle calls the public
 * methods to update bars, labels, chests and the end panels. The view may be unloaded, so each
 * step goes through Script and skips its work when Script is null. Card i shows _heros[i];
 * GetHeroScript finds a unit's card by matching UID within that order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle screen: hero cards with HP/EP bars, wave and coin labels, dropped chests, skill mask.
/// </summary>
internal class BattleFrame : BaseFrame
{
    /// <summary>
    /// Player heroes in card order, replaced on each Refresh.
    /// </summary>
    private List<UnitProp> _heros = new List<UnitProp>();
    /// <summary>
    /// Chest clones made by ShowChest, destroyed on DeActive.
    /// </summary>
    private List<GameObject> _chests = new List<GameObject>();

    public BattleFrame() : base(FrameID.BATTLE_FRAME, "BattleFrame")
    {
    }

    private BattleFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<BattleFrameNGUI>() : null; }
    }

    private BattleState BattleState
    {
        get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; }
    }

    #region Frame

    public override void Init()
    {
        if (Script)
        {
            for (int i = 0; i < Script.HeroScript.Length; ++i)
            {
                Script.HeroScript[i].IconScript = App.UI.ReplaceHeroIcon(Script.HeroScript[i].IconScript);
                // idx copies i for the closure. The loop variable is shared across iterations, so
                // capturing i would leave every card reading its final value.
                int idx = i;
                // As a full-rage enemy casts (BevUnit.UpdateEx): full EP, the battle's check, the
                // skill, then the rage is spent.
                Script.HeroListener[i].onClick = (go) =>
                {
                    // idx can exceed the hero count when there are fewer heroes than cards. Such a
                    // card is hidden, but this guard still keeps the list index in range.
                    if (idx < _heros.Count && _heros[idx].CurEP >= UnitProp.MAX_EP && BattleApp.aBattle != null
                        && BattleApp.aBattle.CheckCanTriggerActiveSkill(_heros[idx]))
                    {
                        BattleApp.aBattle.TriggerActiveSkill(_heros[idx], null);
                        _heros[idx].CurEP = 0;
                    }
                };
            }
            Script.ChestScript.ItemIcon = App.UI.ReplaceItemIcon(Script.ChestScript.ItemIcon);
            // The chest here is only a template for ShowChest's clones, so it stays hidden.
            Script.ChestScript.gameObject.SetActive(false);
            Script.BtnLoseExitListener.onClick = (go) =>
            {
                HallState.LeaveBattleToHall();
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        _heros = BattleState.GetPlayerHero();
        if (Script)
        {
            Script.LoseObj.SetActive(false);
            ShowSkillMask(false);
            RefreshWaveLab();
            RefreshCoinGotten();
            for (int i = 0; i < Script.HeroScript.Length; ++i)
            {
                NGUITools.SetActive(Script.HeroScript[i].gameObject, i < _heros.Count);
                if (i < _heros.Count)
                {
                    UnitProp.RefreshUI(Script.HeroScript[i].IconScript, _heros[i]);
                    HeroProp hero = _heros[i] as HeroProp;
                    if (hero != null)
                    {
                        // Passing anim false snaps the lagging bar to the current HP, so no drain
                        // plays when the screen opens.
                        UpdateHP(hero, false);
                        UpdateEP(hero, false);
                    }
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (Script)
        {
            // The lagging bar follows the HP bar down at one full bar per second.
            for (int i = 0; i < Script.HeroScript.Length; ++i)
            {
                UISprite hp = Script.HeroScript[i].HPBar;
                UISprite hpM = Script.HeroScript[i].HPBarM;
                // Example: HP falls from 1.0 to 0.4. At 60 fps hpM drops about 0.017 per frame and
                // meets 0.4 after 0.6 s. Max keeps it from going under HP, and if HP rises above
                // it, hpM jumps straight up.
                hpM.fillAmount = Mathf.Max(hp.fillAmount, hpM.fillAmount - Time.deltaTime);
            }
        }
    }

    public override void DeActive()
    {
        // Hiding the view would keep the clones, so they are destroyed to stop one battle's chests
        // showing in the next.
        foreach (GameObject chest in _chests)
        {
            GameObject.Destroy(chest);
        }
        _chests.Clear();
        base.DeActive();
    }

    #endregion

    public void RefreshWaveLab()
    {
        if (Script)
        {
            Script.WaveLabel.text = BattleState.CurWave + "/" + BattleState.MaxWave;
        }
    }

    public void RefreshCoinGotten()
    {
        if (Script)
        {
            Script.CoinLabel.text = BattleState.CoinGotten.ToString();
        }
    }

    /// <summary>
    /// The wave is recorded for replays, then the heroes walk on to the next one.
    /// </summary>
    public void OnWaveCleared()
    {
        // In replay mode, nothing is recorded and the wave is not advanced from here.
        if (App.Playback.GetMode() == PlayBackMgr.Mode.Replay)
        {
            return;
        }
        // Tick is the elapsed time in whole milliseconds, truncated: 12.3456 s gives 12345.
        App.Playback.Enquene(new PlayBackNextWave { Tick = (long)(App.Playback.GetElapseTime() * 1000) });
        BattleState.MoveNextWave();
    }

    /// <summary>
    /// A win shows the result frame; a loss shows the loss panel whose button leaves to the hall.
    /// </summary>
    public void OnBattleEnd(bool win)
    {
        if (win)
        {
            App.UI.Active(FrameID.BATTLE_WIN_FRAME);
        }
        else if (Script)
        {
            Script.LoseObj.SetActive(true);
        }
        else
        {
            // Without a loaded view there is no loss panel, so the player goes straight to the
            // hall.
            HallState.LeaveBattleToHall();
        }
    }

    /// <summary>
    /// One chest per dropped item at uiPos (1136x640 layout centred at 0); a tap turns it over.
    /// </summary>
    public void ShowChest(List<ItemProp> items, Vector3 uiPos)
    {
        if (!Script)
        {
            return;
        }
        for (int i = 0; i < items.Count; ++i)
        {
            GameObject go = GameObject.Instantiate(Script.ChestScript.gameObject) as GameObject;
            go.transform.parent = Script.ChestScript.transform.parent;
            // Clones line up 40 units apart: three items at (100,0,0) sit at x 100, 140 and 180.
            go.transform.localPosition = uiPos + new Vector3(i * 40, 0, 0);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            BattleChestScript chest = go.GetComponent<BattleChestScript>();
            ItemProp.RefreshUI(chest.ItemIcon, items[i]);
            chest.IsBack = false;
            chest.Listener.onClick = (g) =>
            {
                chest.IsBack = true;
            };
            _chests.Add(go);
        }
    }

    public void ShowSkillMask(bool show)
    {
        if (Script)
        {
            Script.SkillMaskObj.SetActive(show);
        }
    }

    public void ReviveHeroIcon(UnitProp prop)
    {
        BattleHeroScript script = GetHeroScript(prop);
        if (script != null)
        {
            UnitProp.SetIconGray(script.IconScript, false);
        }
    }

    public void UpdateHP(HeroProp hero, bool anim)
    {
        BattleHeroScript script = GetHeroScript(hero);
        if (script != null)
        {
            // Fill is current HP over max HP, e.g. 300 of 1200 gives 0.25.
            script.HPBar.fillAmount = (float)(hero.CurHP / hero.GetProp(UnitProp.PropDef.HP_MAX));
            if (!anim)
            {
                script.HPBarM.fillAmount = script.HPBar.fillAmount;
            }
            // The icon greys out at 0 HP or below; ReviveHeroIcon clears the grey.
            UnitProp.SetIconGray(script.IconScript, hero.CurHP <= 0);
        }
    }

    public void UpdateEP(HeroProp hero, bool anim)
    {
        BattleHeroScript script = GetHeroScript(hero);
        if (script != null)
        {
            script.EPBar.fillAmount = (float)(hero.CurEP / UnitProp.MAX_EP);
            // The ready marker shows once EP reaches MAX_EP, the same test a card tap uses.
            NGUITools.SetActive(script.SkillReadyObj, hero.CurEP >= UnitProp.MAX_EP);
        }
    }

    private BattleHeroScript GetHeroScript(UnitProp prop)
    {
        if (Script)
        {
            // The loop is bounded by both lists. A hero past the last card, or any unit not in
            // _heros, gets null, and the callers skip it.
            for (int i = 0; i < _heros.Count && i < Script.HeroScript.Length; ++i)
            {
                if (_heros[i].UID == prop.UID)
                {
                    return Script.HeroScript[i];
                }
            }
        }
        return null;
    }
}
