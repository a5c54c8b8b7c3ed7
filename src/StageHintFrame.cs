/*
 * Shows a popup for one PVE stage group, chosen through ActiveFrame. The popup either lists up to
 * four difficulty stages with their level locks, vigor costs and remaining daily attempts, or, on
 * days the group is closed, its opening weekdays and reward items. Refresh picks one of the two
 * views by checking the current weekday, shifted back five hours, against the group's week list.
 * Update calls RefreshCD every frame to keep coolDowned and the countdown label current.
 * ClickStage checks coolDowned, the player's level and the daily count before closing this frame
 * and passing the stage id to StageInfoFrame.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GameData;
using Welrovo.Util;
using Welrovo.Game;

internal class StageHintFrame : BaseFrame {
    public StageHintFrame() : base(FrameID.STAGE_HINT_FRAME, "StageHintFrame") { }
    /// <summary>
    /// Pool of reward icon objects for the closed view. RefreshUnOpenObj grows it to at most three
    /// entries and reuses them on later refreshes, and DeInit destroys them.
    /// </summary>
    private List<GameObject> awardsList = new List<GameObject>();
    /// <summary>
    /// Looked up again on every access, and null when FrameObj is unset; Init and RefreshCD check
    /// it before using it.
    /// </summary>
    private StageHintFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<StageHintFrameNGUI>() : null; } }
    /// <summary>
    /// Weekday names indexed by the day numbers 1 to 7 that Refresh computes and
    /// PVEGroupConfig.week holds; slot 0 is an empty string so those numbers index the array
    /// directly.
    /// </summary>
    private string[] mWeekDays;
    /// <summary>
    /// 关卡ID
    /// </summary>
    private int _pveGroupId;

    /// <summary>
    /// Recomputed every Update by RefreshCD as "the cooldown has run out". It starts false, and
    /// ClickStage rejects a click while it is false.
    /// </summary>
    private bool coolDowned;

    #region Frame

    public override void Init() {
        mWeekDays = new string[]{string.Empty,TextConfig.dic[2205].value,TextConfig.dic[2206].value,
                TextConfig.dic[2207].value,TextConfig.dic[2208].value,TextConfig.dic[2209].value,
                TextConfig.dic[2210].value,TextConfig.dic[2211].value};
        // Listeners are wired only when the UI script exists. The back button and the backdrop
        // both close the frame, and the four difficulty items pass slots 0 to 3 to ClickStage.
        if (Script) {
            Script.BtnBackListener.onClick = (go) => {
                App.UI.DeActive(this.ID);
            };
            Script.ColliderPanListener.onClick = (go) => {
                App.UI.DeActive(this.ID);
            };
            Script.DifficultyItem1Listener.onClick = (go) => {
                ClickStage(0);
            };
            Script.DifficultyItem2Listener.onClick = (go) => {
                ClickStage(1);
            };
            Script.DifficultyItem3Listener.onClick = (go) => {
                ClickStage(2);
            };
            Script.DifficultyItem4Listener.onClick = (go) => {
                ClickStage(3);
            };
        }

        base.Init();
    }

    public override void DeInit() {
        foreach (var item in awardsList) {
            NGUITools.Destroy(item);
        }
        base.DeInit();
    }

    public override void Active() {
        base.Active();
        // Base activation runs first; the callback handed to ScaleObj sets _disableViewports when
        // ScaleObj invokes it.
        ScaleObj(Script ? Script.gameObject : null, true, (go) => { _disableViewports = true; });
    }

    public override void DeActive() {
        // base.DeActive is not called directly but from the ScaleObj callback, so the base
        // deactivation waits on ScaleObj.
        ScaleObj(Script ? Script.gameObject : null, false, (go) => { base.DeActive(); });
    }

    public override void Refresh() {
        base.Refresh();
        // An unknown group id leaves both views as they were.
        if (PVEGroupConfig.dic.ContainsKey(_pveGroupId) == false) {
            return;
        }
        var groupCof = PVEGroupConfig.dic[this._pveGroupId];
        System.DateTime date = App.Clock.LocalTime;
        // The day rolls over five hours after midnight, so a local time of 03:00 on a Tuesday
        // counts as Monday (1). Sunday's DayOfWeek value of 0 is mapped to 7.
        System.DateTime curDate = date.AddHours(-5f);
        int week = (int)curDate.DayOfWeek == 0 ? 7 : (int)curDate.DayOfWeek;
        // An empty week list means the group is open every day. Otherwise it is open only when
        // today's number appears; for example, week {2,4} opens on days 2 and 4.
        bool open = groupCof.week.Length == 0 ? true : false;
        foreach (var d in groupCof.week) {
            if (d == week) {
                open = true;
                break;
            }
        }
        if (open) {
            RefreshOpenObj(groupCof);
        }
        else {
            RefreshUnOpenObj(groupCof);
        }
        // Both views are filled first and then toggled, so only one of them is visible.
        NGUITools.SetActive(Script.OpenObj, open);
        NGUITools.SetActive(Script.UnOpenObj, !open);
    }

    public override void Update() {
        base.Update();
        // The countdown and coolDowned are refreshed every frame, not only on Refresh.
        RefreshCD();
    }

    #endregion
    /// <summary>
    /// The group id is stored on the existing frame before App.UI.Active. If GetFrame returns no
    /// StageHintFrame, the id keeps its previous value but the frame is still activated.
    /// </summary>
    public static void ActiveFrame(int pveGroupId) {
        var frame = App.UI.GetFrame(FrameID.STAGE_HINT_FRAME) as StageHintFrame;
        if (frame != null) {
            frame._pveGroupId = pveGroupId;
        }
        App.UI.Active(FrameID.STAGE_HINT_FRAME);
    }

    private void RefreshOpenObj(PVEGroupConfig groupCof) {
        // Slot n unlocks when pveIDs has an nth entry with a PVEConfig row and the player meets
        // its lvRequred. For example, at level 20 with three stages needing 10, 20 and 30, slots 1
        // and 2 unlock while 3 and 4 stay locked.
        bool requre1 = false, requre2 = false, requre3 = false, requre4 = false;
        var playerLevel = App.Prop.Player.Level;
        if (groupCof.pveIDs.Length > 0 && PVEConfig.dic.ContainsKey(groupCof.pveIDs[0]) && playerLevel >= PVEConfig.dic[groupCof.pveIDs[0]].lvRequred) {
            requre1 = true;
        }
        if (groupCof.pveIDs.Length > 1 && PVEConfig.dic.ContainsKey(groupCof.pveIDs[1]) && playerLevel >= PVEConfig.dic[groupCof.pveIDs[1]].lvRequred) {
            requre2 = true;
        }
        if (groupCof.pveIDs.Length > 2 && PVEConfig.dic.ContainsKey(groupCof.pveIDs[2]) && playerLevel >= PVEConfig.dic[groupCof.pveIDs[2]].lvRequred) {
            requre3 = true;
        }
        if (groupCof.pveIDs.Length > 3 && PVEConfig.dic.ContainsKey(groupCof.pveIDs[3]) && playerLevel >= PVEConfig.dic[groupCof.pveIDs[3]].lvRequred) {
            requre4 = true;
        }
        // An unlocked slot shows its stage's vigor cost and a numbered difficulty sprite. A locked
        // slot gets the "weikai" sprite and keeps whatever cost text it already had. Slots 2 to 4
        // below repeat this pattern.
        if (requre1) {
            Script.ProwCount1Label.text = PVEConfig.dic.ContainsKey(groupCof.pveIDs[0]) ? PVEConfig.dic[groupCof.pveIDs[0]].vigorCost.ToString() : string.Empty;
            var go = Script.DifficultyItem1Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "nandu_1";
                sprite.MakePixelPerfect();
            }
        }
        else {
            var go = Script.DifficultyItem1Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "weikai";
                sprite.MakePixelPerfect();
            }
        }
        // Tints locked slots gray through SetColor, which keeps each child's own alpha.
        SetColor(Script.DifficultyItem1Listener.gameObject, requre1 ? Color.white : Color.gray);
        if (requre2) {
            Script.ProwCount2Label.text = PVEConfig.dic.ContainsKey(groupCof.pveIDs[1]) ? PVEConfig.dic[groupCof.pveIDs[1]].vigorCost.ToString() : string.Empty;
            var go = Script.DifficultyItem2Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "nandu_2";
                sprite.MakePixelPerfect();
            }
        }
        else {
            var go = Script.DifficultyItem2Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "weikai";
                sprite.MakePixelPerfect();
            }
        }
        SetColor(Script.DifficultyItem2Listener.gameObject, requre2 ? Color.white : Color.gray);
        if (requre3) {
            Script.ProwCount3Label.text = PVEConfig.dic.ContainsKey(groupCof.pveIDs[2]) ? PVEConfig.dic[groupCof.pveIDs[2]].vigorCost.ToString() : string.Empty;
            var go = Script.DifficultyItem3Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "nandu_3";
                sprite.MakePixelPerfect();
            }
        }
        else {
            var go = Script.DifficultyItem3Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "weikai";
                sprite.MakePixelPerfect();
            }
        }
        SetColor(Script.DifficultyItem3Listener.gameObject, requre3 ? Color.white : Color.gray);
        if (requre4) {
            Script.ProwCount4Label.text = PVEConfig.dic.ContainsKey(groupCof.pveIDs[3]) ? PVEConfig.dic[groupCof.pveIDs[3]].vigorCost.ToString() : string.Empty;
            var go = Script.DifficultyItem4Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "nandu_4";
                sprite.MakePixelPerfect();
            }
        }
        else {
            var go = Script.DifficultyItem4Listener.gameObject;
            var t = go.transform.FindChild("DifficultyIcon");
            if (t != null) {
                var sprite = t.GetComponent<UISprite>();
                sprite.spriteName = "weikai";
                sprite.MakePixelPerfect();
            }
        }
        SetColor(Script.DifficultyItem4Listener.gameObject, requre4 ? Color.white : Color.gray);

        // Shows the remaining daily attempts as computed by GetGroupCount.
        Script.SurplusCountLabel.text = GetGroupCount(this._pveGroupId).ToString();
        RefreshBackground();
    }

    private void RefreshUnOpenObj(PVEGroupConfig groupCof) {
        string weeks = string.Empty;
        // Day numbers become names joined by commas; for example, week {1,3} gives the names at
        // slots 1 and 3 separated by a comma. The result is then inserted into the format text at
        // key 2200.
        for (int i = 0; i < groupCof.week.Length; i++) {
            weeks += mWeekDays[groupCof.week[i]];
            if (i != groupCof.week.Length - 1) {
                weeks += ",";
            }
        }
        weeks = string.Format(TextConfig.dic[2200].value, weeks);
        Script.OpenTimeLabel.text = weeks;

        // The title, description and rewards all come from the group's last stage.
        int lastPveID = groupCof.pveIDs[groupCof.pveIDs.Length - 1];
        if (PVEConfig.dic.ContainsKey(lastPveID) == false) {
            return;
        }
        var pveCof = PVEConfig.dic[lastPveID];
        Script.TitleLabel.text = pveCof.name;
        Script.DescLabel.text = groupCof.routeRes;
        int index = 0;
        // index counts only items found in ItemConfig, because a bad id skips the increment, so an
        // invalid id does not take an icon slot.
        foreach (var itemId in pveCof.hintItemIDs) {
            if (ItemConfig.dic.ContainsKey(itemId) == false) {
                Debug.LogError("Invalid itemID:" + itemId + " in PveConfig.hintItemIDs,  PveConfig id:" + pveCof.id);
                continue;
            }
            var itemConfig = ItemConfig.dic[itemId];
            if (index < 3) {
                // An icon is created only when the pool is short, so no more than three are ever
                // instantiated.
                if (awardsList.Count <= index) {
                    var icon = App.UI.InsItemIconTmp(Script.AwardGridGrid.transform, Script.AwardGridGrid.gameObject.layer);
                    awardsList.Add(icon);
                }
                UIEventListener uiEvent = awardsList[index].GetComponent<UIEventListener>();
                // The tooltip shows the item while the icon is pressed and is hidden by passing
                // null on release; each lambda captures its own loop's itemConfig.
                uiEvent.onPress = (go, state) => {
                    EquipToolTip.Instance.Show(state ? itemConfig : null);
                };
                awardsList[index].SetActive(true);
                ItemIconScript iconScript = awardsList[index].GetComponent<ItemIconScript>();
                if (iconScript != null) {
                    ItemProp.RefreshUI(iconScript, itemConfig);
                }
            }
            //多余的隐藏
            else if (awardsList.Count > index) {
                awardsList[index].gameObject.SetActive(false);
            }
            index++;
        }
        // Icons pooled for an earlier group with more rewards are hidden too.
        for (int i = index; i < awardsList.Count; i++) {
            awardsList[i].SetActive(false);
        }
        // Lays out the grid again after icons were shown or hidden.
        Script.AwardGridGrid.Reposition();
    }

    private void SetColor(GameObject go, Color color) {
        // Only direct children are tinted, since iterating a Transform yields one level of
        // children. Each widget keeps its own alpha, so faded widgets stay faded.
        foreach (Transform t in go.transform) {
            UIWidget widget = t.gameObject.GetComponent<UIWidget>();
            if (widget != null) {
                Color c = color;
                c.a = widget.color.a;
                widget.color = c;
            }
        }
    }

    /// <summary>
    /// Remaining attempts are dailyLimit minus DailyCount, for example 5 - 3 = 2, or 0 when the
    /// player has no data for the group.
    /// </summary>
    private int GetGroupCount(int groupId) {
        var groupProp = App.Prop.GetPVEGroupByID(_pveGroupId);
        if (groupProp == null) {
            return 0;
        }
        return groupProp.Conf.dailyLimit - groupProp.DailyCount;
    }

    private void ClickStage(int index) {
        if (PVEGroupConfig.dic.ContainsKey(this._pveGroupId) == false) {
            return;
        }
        // Slots 0 to 3 map to pveIDs entries, so clicks on slots past the group's stage count are
        // ignored.
        if (PVEGroupConfig.dic[this._pveGroupId].pveIDs.Length < index + 1) {
            return;
        }
        int stageId = PVEGroupConfig.dic[this._pveGroupId].pveIDs[index];
        if (PVEConfig.dic.ContainsKey(stageId) == false) {
            return;
        }
        // The checks run in this order: level, remaining attempts, then cooldown. Each shows its
        // own message and stops at the first failure.
        if (App.Prop.Player.Level < PVEConfig.dic[stageId].lvRequred) {
            App.UI.ErrorMsg(string.Format(TextConfig.dic[2201].value, PVEConfig.dic[stageId].lvRequred));
            return;
        }
        if (GetGroupCount(this._pveGroupId) < 1) {
            App.UI.ErrorMsg(TextConfig.dic[2202].value);
            return;
        }
        if (coolDowned == false) {
            App.UI.ErrorMsg(TextConfig.dic[2203].value);
            return;
        }
        // The frame is closed before the stage id is handed to StageInfoFrame.
        App.UI.DeActive(this.ID);
        var stageInfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
        stageInfoFrame.DisplayStageByStageId(stageId);
    }

    private void RefreshCD() {
        if (Script == null) {
            return;
        }
        var groupProp = App.Prop.GetPVEGroupByID(_pveGroupId);
        if (groupProp == null) {
            return;
        }
        var lastCtryTime = DateTimeUtils.GetUtcMsByDateTime(new System.DateTime(groupProp.LastTime));
        // Elapsed time is App.Clock.LocalTime minus the group's LastTime as converted by
        // DateTimeUtils.
        var interval = App.Clock.LocalTime.Subtract(DateTimeUtils.GetDateTimeByUTC(groupProp.LastTime));
        // coolDown is in seconds. For example, 600 with 7 minutes elapsed leaves 3 minutes, so
        // remain.Ticks is positive and coolDowned is false.
        var coolDown = new System.TimeSpan(0, 0, groupProp.Conf.coolDown);
        var remain = coolDown.Subtract(interval);
        coolDowned = remain.Ticks <= 0;
        // The countdown is visible only while cooling down and while attempts remain.
        Script.CoolDown.gameObject.SetActive((!coolDowned) && GetGroupCount(_pveGroupId) > 0);
        if (!coolDowned) {
            var builder = new StringBuilder();
            // Each field is padded to two digits, so 3 minutes 5 seconds reads "00:03:05",
            // followed by the text at key 2204.
            builder.Append(remain.Hours.ToString().PadLeft(2, '0')).Append(":").Append(remain.Minutes.ToString().PadLeft(2, '0')).Append(":").Append(remain.Seconds.ToString().PadLeft(2, '0')).Append(TextConfig.dic[2204].value);
            Script.CoolDown.text = builder.ToString();
        }
    }

    private void RefreshBackground() {
        // Ids below 400 use level 3, ids from 400 to 499 use level 4, and ids of 500 and up keep
        // level 1; for example, id 450 reads spriteNameArray[3].
        int difficultyLevel = 1;
        if (_pveGroupId < 400) {
            difficultyLevel = 3;
        }
        else if (_pveGroupId < 500) {
            difficultyLevel = 4;
        }
        foreach (var script in Script.replaceSprite) {
            // An array too short for the level leaves its object unchanged. An entry equal to the
            // text "null" hides the object instead of changing its sprite.
            if (script.spriteNameArray.Length < difficultyLevel) {
                continue;
            }
            if (!script.spriteNameArray[difficultyLevel - 1].Equals("null")) {
                var s = script.GetComponent<UISprite>();
                if (s != null) {
                    s.spriteName = script.spriteNameArray[difficultyLevel - 1];

                    NGUITools.SetActive(s.gameObject, true);
                }
            }
            else {
                NGUITools.SetActive(script.gameObject, false);
            }
        }
    }

}
