/*
 * Runs the battle victory screen. On Refresh it reads the rewards, stars and heroes from
 * BattleState, fills the labels and icons, and then starts several chains of NGUI tweens. Each
 * chain (stars, loot icons, experience bars) moves on from a tween's onFinished callback, which
 * calls the same method again with the next index or level, so the steps play one after another.
 * Loot is merged by item ID into _itemGotten before the item icons are filled. DeActive destroys
 * TweenScale components still left on the stars and banner, and Refresh resets their scale to zero
 * before animating.
 */
using UnityEngine;
using System.Collections.Generic;

internal class BattleWinFrame : BaseFrame
{
    /// <summary>
    /// Called each time an experience bar fills past a level boundary, before the next segment
    /// starts.
    /// </summary>
    private delegate void OnLevelUP();

    /// <summary>
    /// One entry per item ID, rebuilt on every Refresh; index i feeds item slot i.
    /// </summary>
    private List<ItemProp> _itemGotten = new List<ItemProp>();

    public BattleWinFrame() : base(FrameID.BATTLE_WIN_FRAME, "BattleWinFrame")
    {
    }

    /// <summary>
    /// Fetched again on every access, and null while FrameObj is missing, which is why each public
    /// method checks it first.
    /// </summary>
    private BattleWinFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<BattleWinFrameNGUI>() : null; }
    }

    public BattleState BattleState
    {
        // Looked up from the state registry on every use; the cast gives null if the registered
        // state is not a BattleState.
        get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; }
    }

    public override void Init()
    {
        if (Script != null)
        {
            for (int i = 0; i < Script.WinHeroScript.Length; ++i)
            {
                // The replaced script is stored back because all later code writes through it
                // rather than through the prefab's original.
                Script.WinHeroScript[i].IconScript = App.UI.ReplaceHeroIcon(Script.WinHeroScript[i].IconScript);
            }

            for (int i = 0; i < Script.WinItemScript.Length; ++i)
            {
                Script.WinItemScript[i] = App.UI.ReplaceItemIcon(Script.WinItemScript[i]);
            }

            // One handler serves both buttons; the flag chooses the replay or the exit path.
            OnExitClicked(Script.BtnReplayListener, true);            
            OnExitClicked(Script.BtnExitListener, false);
        }

        base.Init();
    }

    private void MergeItemGotten()
    {        
        // Same-ID entries fold into a copy of the first one, so BattleState.ItemsGotten stays as it
        // is and a second Refresh gives the same counts.
        Dictionary<int, ItemProp> dic = new Dictionary<int, ItemProp>();
        for (int i = 0; i < BattleState.ItemsGotten.Count; ++i)
        {
            ItemProp item = BattleState.ItemsGotten[i];
            if (dic.ContainsKey(item.ID))
            {
                dic[item.ID].Count += item.Count;
            }
            else
            {
                dic.Add(item.ID, new ItemProp(item.ID, item.Count));
            }
        }

        _itemGotten.Clear();
        foreach (ItemProp item in dic.Values)
        {
            _itemGotten.Add(item);
        }
    }

	public override void Refresh()
	{
		base.Refresh();

        if (Script != null)
        {
            MergeItemGotten();
		    Script.CoinLabel.text = "[19f5ff]+" + BattleState.CoinGotten;
            Script.ExpLabel.text = "[19f5ff]+" + BattleState.ExpGotten;

            // The pre-battle level is derived from total exp minus this battle's gain; addLv is
            // how many times the bar wraps, e.g. current level 12 with old level 10 gives two full
            // fills before the final partial one.
            int oldExpLv = PlayerProp.CalcLevel(App.Prop.Player.ExpTotal - BattleState.ExpGotten);
            int addLv = App.Prop.Player.Level - oldExpLv;
            // The team bar is 136 units at full width and runs from the old fill rate to the new
            // one; LevelUpFrame.TryActive fires at each wrap.
            PlayExpBar(true, Script.ExpBarFGSprite, 136, PlayerProp.CalcExpRate(App.Prop.Player.ExpTotal - BattleState.ExpGotten), PlayerProp.CalcExpRate(App.Prop.Player.ExpTotal), Script.LvLabel, addLv, oldExpLv, "[19f5ff]LV:{0:D}", () =>
            {
                LevelUpFrame.TryActive();
            });            

            // Banner and stars start at zero scale so the tweens can grow them to full size.
            Script.WinObj.transform.localScale = Vector3.zero;
            for (int i = 0; i < Script.WinStarObj.Length; ++i)
            {
                Script.WinStarObj[i].transform.localScale = Vector3.zero;
            }

            // A positive star count starts the chain at star 0, while -1 animates only the banner
            // object.
            if (BattleState.WinStar > 0)
            {
                PlayWinStar(0);
            }
            else
            {
                // 出胜利条
                PlayWinStar(-1);
            }

            //重玩消失
            NGUITools.SetActive(Script.BtnReplayListener.gameObject, (BattleState.PveConf != null && BattleState.PveConf.isAppraisal && BattleState.PveConf.repeatable));

            // Only HeroProp units are counted; slots from heroCount onward are hidden.
            int heroCount = 0;
            foreach (UnitProp un in BattleState.GetPlayerHero())
            {
                if (un is HeroProp)
                {
                    heroCount++;
                }
            }

            for (int i = 0; i < Script.WinHeroScript.Length; ++i)
            {
                NGUITools.SetActive(Script.WinHeroScript[i].gameObject, (i < heroCount));

                if (i < heroCount)
                {
                    // Integer division over the number of slots, not over heroCount; e.g. HeroExps
                    // 250 with 3 slots gives each shown hero 83.
                    int heroExpAdd = BattleState.HeroExps / Script.WinHeroScript.Length;

                    // Camp battles show the hero icons with their remaining HP.
                    if (BattleState.BattleType == BattleType.CAMP)
                    {
                        UnitProp.RefresUIWithHp(Script.WinHeroScript[i].IconScript, BattleState.GetPlayerHero()[i] as HeroProp);
                    }
                    else
                    {
                        UnitProp.RefreshUI(Script.WinHeroScript[i].IconScript, BattleState.GetPlayerHero()[i]);
                    }

					Script.WinHeroScript[i].ExpLabel.text = "EXP: +" + heroExpAdd;

                    // Levels gained are found by leveling the hero's exp plus its share and
                    // subtracting its current level.
                    int addHeroLv = HeroProp.CalcLevel(BattleState.GetPlayerHero()[i].Exp + heroExpAdd) - BattleState.GetPlayerHero()[i].Level;

                    Script.WinHeroScript[i].ExpFull.enabled = BattleState.GetPlayerHero()[i].Level >= App.Prop.Player.HeroMaxLv;

                    // At the player's hero level cap the bar is set straight to full width with no
                    // animation.
                    if (BattleState.GetPlayerHero()[i].Level >= App.Prop.Player.HeroMaxLv)
                    {
                        Vector3 newScale = Script.WinHeroScript[i].ExpBar.transform.localScale;
                        newScale.x = 100;
                        Script.WinHeroScript[i].ExpBar.transform.localScale = newScale;
                    }
                    else
                    {
                        // Hero bars pass false for team exp, so they play no sound, and pass no
                        // format, so the level label shows a bare number.
                        PlayExpBar(false, Script.WinHeroScript[i].ExpBar, 100,
                            HeroProp.CalcExpRate(BattleState.GetPlayerHero()[i].Exp),
                            HeroProp.CalcExpRate(BattleState.GetPlayerHero()[i].Exp + heroExpAdd),
                            Script.WinHeroScript[i].IconScript.Level,
                            addHeroLv,
                            BattleState.GetPlayerHero()[i].Level,
                            null,
                            null);
                    }

                    // The border shows only when the hero gains a level; LvUP is hidden here and
                    // PlayHeroLvUp turns it back on.
                    NGUITools.SetActive(Script.WinHeroScript[i].LvUPBord.gameObject, addHeroLv > 0);
                    NGUITools.SetActive(Script.WinHeroScript[i].LvUP.gameObject, false);
                    if (addHeroLv > 0)
                    {
                        PlayHeroLvUp(Script.WinHeroScript[i]);
                    }
                }
            }

            for (int i = 0; i < Script.WinItemScript.Length; ++i)
            {
                NGUITools.SetActive(Script.WinItemScript[i].gameObject, (i < _itemGotten.Count));
                if (i < _itemGotten.Count)
                {
                    ItemProp.RefreshUI(Script.WinItemScript[i], _itemGotten[i]);
                    ItemProp.ShowCount(Script.WinItemScript[i], _itemGotten[i].Count > 1);

                    ItemProp.ShowEquipHint(Script.WinItemScript[i], _itemGotten[i]);

                    // Kept invisible until PlayItem pops it in.
                    Script.WinItemScript[i].transform.localScale = Vector3.zero;

                    // Copied into locals so each closure keeps this slot's conf instead of reading
                    // _itemGotten through the shared loop index later.
                    var listener = Script.WinItemScript[i].Listener;
                    var conf = _itemGotten[i].Conf;
                    // Pressing shows the tooltip and releasing passes null to hide it.
                    listener.onPress = (go, state) =>
                        {
                            EquipToolTip.Instance.Show(state ? conf : null);
                        };
                }
            }

            // Starts the loot reveal chain with the first slot.
            PlayItem(0);
        }
	}

    public override void DeActive()
    {
        base.DeActive();

        // Removes tweens whose onFinished never ran, such as when the frame closes mid-animation.
        if (Script)
        {
            for (int i = 0; i < Script.WinStarObj.Length; ++i)
            {
                TweenScale ts = Script.WinStarObj[i].GetComponent<TweenScale>();
                if (ts)
                {
                    Object.Destroy(ts);
                }
            }
            TweenScale ts_tt = Script.WinObj.GetComponent<TweenScale>();
            if (ts_tt)
            {
                Object.Destroy(ts_tt);
            }
        }
    }

    /// <summary>
    /// With idx at 0 or above, that star grows in 0.3 s; with -1, the banner grows instead. The
    /// chain ends once idx + 1 reaches WinStar. For example, WinStar 2 plays star 0 and then star
    /// 1. With -1 the chain stops after the banner, because 0 &lt; WinStar is false when WinStar is
    /// not positive.
    /// </summary>
    private void PlayWinStar(int idx)
    {
        TweenScale ts;

        if (idx >= 0)
        {
		    ts = TweenScale.Begin(Script.WinStarObj[idx], 0.3f, Vector3.one);
        }
        else
        {
            ts = TweenScale.Begin(Script.WinObj, 0.3f, Vector3.one);
        }

        // The sound is picked by the total star count, not by idx, so it plays at every step;
        // three stars play the three-star sound three times.
        if (BattleState.WinStar == 1)
        {
            AudioMgr.PlaySE("battledown_star_one");
        }
        else if (BattleState.WinStar == 2)
        {
            AudioMgr.PlaySE("battledown_star_two");
        }
        else if (BattleState.WinStar == 3)
        {
            AudioMgr.PlaySE("battledown_star_three");
        }

		ts.onFinished = (tt) =>
		{
			Object.Destroy(tt);
            if (idx + 1 < BattleState.WinStar)
            {
			    PlayWinStar(idx + 1);
            }
		};
    }

    /// <summary>
    /// The chain stops when either the merged loot or the slot array runs out. Each icon pops from
    /// 1.2 down to 1 in 0.3 s, and the next icon starts when this one finishes.
    /// </summary>
    private void PlayItem(int idx)
    {
        if (idx < _itemGotten.Count && idx < Script.WinItemScript.Length)
        {
			Script.WinItemScript[idx].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			TweenScale ts = TweenScale.Begin(Script.WinItemScript[idx].gameObject, 0.3f, Vector3.one);

            AudioMgr.PlaySE("battledown_pop_loot");

			ts.onFinished = (tt) =>
			{
				Object.Destroy(tt);
				PlayItem(idx + 1);
			};
        }
    }

    /// <summary>
    /// The method sets the label to the old level and puts the bar at fromRate of maxLength. It
    /// then tweens the bar to full width if levels remain, or to toRate if none do. When levels
    /// remain, onFinished fires onLvUp and calls this method again from empty with lvUp - 1 and
    /// lvOld + 1, so the label goes up once per wrap.
    /// </summary>
    private void PlayExpBar(bool isTeamExp, UISprite bar, float maxLength, float fromRate, float toRate,
        UILabel lvLabel, int lvUp, int lvOld, string lvFormat, OnLevelUP onLvUp)
    {        
        if (Script)
        {
            if (lvLabel)
            {
                // Without a format the level is written as a bare number.
                lvLabel.text = string.IsNullOrEmpty(lvFormat) ? (lvOld.ToString()) : string.Format(lvFormat, lvOld);
            }

            float nScaleY = bar.transform.localScale.y;
            float nScaleZ = bar.transform.localScale.z;

            bar.transform.localScale = new Vector3(fromRate * maxLength, nScaleY, nScaleZ);

            // Segment time is 1.5 / (lvUp + 1); with two level-ups the segments take 0.5 s, 0.75 s
            // and 1.5 s.
            TweenScale ts = TweenScale.Begin(bar.gameObject, 1.5f / (lvUp + 1.0f),
                new Vector3(((lvUp > 0) ? 1.0f : toRate) * maxLength, nScaleY, nScaleZ));

            ts.onFinished = (tt) =>
            {
                if (lvUp == 0)
                {
                    Object.Destroy(tt);
                }
                else
                {
                    if (onLvUp != null)
                    {
                        onLvUp();
                    }
                    PlayExpBar(isTeamExp, bar, maxLength, 0.0f, toRate, lvLabel, lvUp - 1, lvOld + 1, lvFormat, onLvUp);
                }

                // The team bar plays the exp sound at the end of every segment.
                if (isTeamExp)
                {
                    AudioMgr.PlaySE("common_exp_up");
                }
            };
        }
    }

    /// <summary>
    /// The LvUP marker rises from y -30 to y 30 over 2 s, and the level-up border is hidden when it
    /// arrives.
    /// </summary>
    private void PlayHeroLvUp(BattleWinHeroScript heroScript)
    {
        heroScript.LvUP.transform.localPosition = new Vector3(0, -30, -10);
        NGUITools.SetActive(heroScript.LvUP.gameObject, true);

        TweenPosition ts = TweenPosition.Begin(heroScript.LvUP.gameObject, 2.0f, new Vector3(0, 30, -10));
        ts.onFinished = (tt) =>
        {
            Object.Destroy(tt);
            NGUITools.SetActive(heroScript.LvUPBord.gameObject, false);
        };
    }

    /// <summary>
    /// Replay leaves the battle first and then shows the current stage again. Exit sets
    /// MoveToLastPage before leaving. Both look up the stage info frame and skip its part if the
    /// lookup fails.
    /// </summary>
    private void OnExitClicked(UIEventListener listener, bool replay)
    {
        listener.onClick = (go) =>
        {
            StageInfoFrame stageInfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;

            if (replay)
            {                
                HallState.LeaveBattleToHall();
                if (stageInfoFrame != null)
                {
                    stageInfoFrame.DisplayStageByStageId(stageInfoFrame.StageId);
                }

            }
            else
            {
                if (stageInfoFrame != null)
                {
                    stageInfoFrame.MoveToLastPage = true;
                }
                HallState.LeaveBattleToHall();
            }
        };
    }
}
