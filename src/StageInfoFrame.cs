using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage map of the hub: the chapter stages the player may enter (State.Stage), or the stage groups
/// of a mode (State.StageGroup; Caverns of Time: the groups with a daily limit; Expedition: the
/// camps), opened with a StageInfoData. A stage shown by DisplayStageByStageId offers its fight button, which opens the team.
/// </summary>
internal class StageInfoFrame : BaseFrame
{
    public enum Type
    {
        Common,
        CavernsOfTime,
        Expedition,
        Trials,
    }

    public enum State
    {
        Stage,
        StageGroup,
    }

    private List<GameObject> _entries = new List<GameObject>();

    public StageInfoFrame() : base(FrameID.STAGE_INFO_FRAME, "StageInfoFrame")
    {
        PointStageId = -1;
    }

    private StageInfoFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<StageInfoFrameNGUI>() : null; }
    }

    /// <summary>
    /// Stage to point at when the map opens; -1 for none.
    /// </summary>
    public int PointStageId { get; set; }

    /// <summary>
    /// Stage shown last, replayed from the result screen.
    /// </summary>
    public int StageId { get; private set; }

    /// <summary>
    /// Set when leaving a battle so the stage list opens on its last page.
    /// </summary>
    public bool MoveToLastPage { get; set; }

    #region Frame

    public override void Init()
    {
        if (Script)
        {
            Script.StageTmpListener.gameObject.SetActive(false);
            Script.GroupTmpScript.gameObject.SetActive(false);
            Script.BtnFightListener.onClick = (go) =>
            {
                TeamFrame.ActiveFrameByStage(StageId);
            };
            Script.BtnCloseListener.onClick = (go) =>
            {
                PointStageId = -1;
                Script.StageObj.SetActive(false);
            };
        }
        base.Init();
    }

    public override void DeInit()
    {
        ClearEntries();
        base.DeInit();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (!Script)
        {
            return;
        }
        // Back from a battle: the list itself, without the stage dialog.
        if (MoveToLastPage)
        {
            PointStageId = -1;
            MoveToLastPage = false;
        }
        ClearEntries();
        StageInfoData data = GetUIData() as StageInfoData;
        if (data != null && data.StageState == State.StageGroup)
        {
            RefreshGroups(data.StageType);
        }
        else
        {
            RefreshStages();
        }
        Script.StagesGrid.Reposition();

        bool show = PVEConfig.dic.ContainsKey(PointStageId);
        Script.StageObj.SetActive(show);
        if (show)
        {
            PVEConfig conf = PVEConfig.dic[PointStageId];
            Script.StageNameLabel.text = conf.name;
            Script.StageVigorLabel.text = conf.vigorCost.ToString();
        }
    }

    #endregion

    public void DisplayStageByStageId(int stageId)
    {
        StageId = stageId;
        PointStageId = stageId;
        Refresh();
    }

    /// <summary>
    /// After an account switch: forget the pointed stage and redraw.
    /// </summary>
    public void RefillIconAndRefesh()
    {
        PointStageId = -1;
        MoveToLastPage = false;
        Refresh();
    }

    /// <summary>
    /// The stages of the chapters (groups without a daily limit) whose level the player has.
    /// </summary>
    private void RefreshStages()
    {
        foreach (PVEConfig conf in PVEConfig.arr)
        {
            if (!PVEGroupConfig.dic.ContainsKey(conf.pveGroupID) || PVEGroupConfig.dic[conf.pveGroupID].dailyLimit > 0
                || conf.lvRequred > App.Prop.Player.Level)
            {
                continue;
            }
            GameObject go = AddEntry(Script.StageTmpListener.gameObject, "Stage" + conf.id);
            go.GetComponentInChildren<UILabel>().text = conf.name;
            int stageId = conf.id;
            go.GetComponent<UIEventListener>().onClick = (g) =>
            {
                DisplayStageByStageId(stageId);
            };
        }
    }

    /// <summary>
    /// Caverns of Time: one PVEHintScript a group with a daily limit, opening its StageHintFrame.
    /// </summary>
    private void RefreshGroups(Type type)
    {
        if (type == Type.Expedition)
        {
            RefreshCamps();
        }
        if (type != Type.CavernsOfTime)
        {
            return;
        }
        foreach (PVEGroupConfig conf in PVEGroupConfig.arr)
        {
            if (conf.dailyLimit <= 0 || conf.pveIDs.Length == 0)
            {
                continue;
            }
            PVEHintScript hint = AddEntry(Script.GroupTmpScript.gameObject, "Group" + conf.id).GetComponent<PVEHintScript>();
            PVEGroupProp prop = App.Prop.GetPVEGroupByID(conf.id);
            hint.PVEGroupLab.text = conf.routeRes;
            hint.PVELab.text = PVEConfig.dic.ContainsKey(conf.pveIDs[0]) ? PVEConfig.dic[conf.pveIDs[0]].name : string.Empty;
            hint.DailyLab.text = (conf.dailyLimit - prop.DailyCount) + "/" + conf.dailyLimit;
            int groupId = conf.id;
            hint.Listener.onClick = (g) =>
            {
                StageHintFrame.ActiveFrame(groupId);
            };
        }
    }

    /// <summary>
    /// Expedition: one entry a camp, its name and cleared state. An open camp (the first, or one
    /// after a cleared camp) shows its preview, a locked one its box.
    /// </summary>
    private void RefreshCamps()
    {
        List<CampTeamProp> camps = App.Prop.CampTeams;
        for (int i = 0; i < camps.Count; i++)
        {
            CampTeamProp camp = camps[i];
            GameObject go = AddEntry(Script.StageTmpListener.gameObject, "Camp" + camp.ID);
            go.GetComponentInChildren<UILabel>().text = camp.Name + (camp.Cleared ? " 已通关" : string.Empty);
            int index = i;
            bool open = i == 0 || camps[i - 1].Cleared;
            go.GetComponent<UIEventListener>().onClick = (g) =>
            {
                if (open)
                {
                    CampHintFrame.ActiveFrame(camp);
                }
                else
                {
                    CampHintFrame.ActiveFrame(index, camp);
                }
            };
        }
    }

    private GameObject AddEntry(GameObject tmp, string name)
    {
        GameObject go = GameObject.Instantiate(tmp) as GameObject;
        go.name = name;
        go.transform.parent = Script.StagesGrid.transform;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        _entries.Add(go);
        return go;
    }

    private void ClearEntries()
    {
        foreach (GameObject go in _entries)
        {
            go.SetActive(false);
            GameObject.Destroy(go);
        }
        _entries.Clear();
    }
}
