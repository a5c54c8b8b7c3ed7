using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team selection before a battle, pushed on the hub stack: the player's heroes to pick (up to the
/// battle's five cards) and the start button.
/// </summary>
internal class TeamFrame : BaseFrame
{
    private const int MAX_HEROS = 5;

    /// <summary>
    /// Camp fought when the team was opened from the expedition; -1 otherwise.
    /// </summary>
    private int _campID = -1;
    /// <summary>
    /// Stage fought when the team was opened from the stage map; -1 otherwise.
    /// </summary>
    private int _pveID = -1;
    private List<HeroProp> _selected = new List<HeroProp>();
    private List<GameObject> _icons = new List<GameObject>();

    public TeamFrame() : base(FrameID.TEAM_FRAME, "TeamFrame")
    {
    }

    private TeamFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<TeamFrameNGUI>() : null; }
    }

    public static void ActiveFrameByCamp(int campID)
    {
        var frame = App.UI.GetFrame(FrameID.TEAM_FRAME) as TeamFrame;
        if (frame != null)
        {
            frame._campID = campID;
            frame._pveID = -1;
        }
        HallFrame.ActiveFrame(new UIData(FrameID.TEAM_FRAME), false);
    }

    public static void ActiveFrameByStage(int pveID)
    {
        var frame = App.UI.GetFrame(FrameID.TEAM_FRAME) as TeamFrame;
        if (frame != null)
        {
            frame._pveID = pveID;
            frame._campID = -1;
        }
        HallFrame.ActiveFrame(new UIData(FrameID.TEAM_FRAME), false);
    }

    #region Frame

    public override void Init()
    {
        if (Script)
        {
            Script.BtnStartListener.onClick = (go) =>
            {
                StartBattle();
            };
        }
        base.Init();
    }

    public override void DeInit()
    {
        foreach (GameObject go in _icons)
        {
            GameObject.Destroy(go);
        }
        _icons.Clear();
        base.DeInit();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (!Script)
        {
            return;
        }
        _selected.RemoveAll(hero => !App.Prop.Heros.Contains(hero));
        for (int i = 0; i < App.Prop.Heros.Count; ++i)
        {
            if (_icons.Count <= i)
            {
                _icons.Add(App.UI.InsHeroIconTmp(Script.HerosGrid.transform, Script.HerosGrid.gameObject.layer));
                _icons[i].name = "Hero" + i;
                HeroIconScript script = _icons[i].GetComponent<HeroIconScript>();
                int idx = i;
                script.Listener.onClick = (go) =>
                {
                    HeroProp hero = App.Prop.Heros[idx];
                    if (_selected.Contains(hero))
                    {
                        _selected.Remove(hero);
                    }
                    else if (_selected.Count < MAX_HEROS)
                    {
                        _selected.Add(hero);
                    }
                    NGUITools.SetActive(script.Select.gameObject, _selected.Contains(hero));
                };
            }
            HeroIconScript icon = _icons[i].GetComponent<HeroIconScript>();
            UnitProp.RefreshUI(icon, App.Prop.Heros[i]);
            NGUITools.SetActive(icon.Select.gameObject, _selected.Contains(App.Prop.Heros[i]));
        }
        Script.HerosGrid.Reposition();
    }

    #endregion

    /// <summary>
    /// The team asks the server and leaves the hub stack (ClickBack(true)); the answer loads the
    /// figures and starts the battle, a camp's with its team, a stage's with its monsters' drops.
    /// </summary>
    private void StartBattle()
    {
        if (_campID >= 0 && _selected.Count > 0)
        {
            App.RPC.Remote.campBattleStart(_campID, _selected.ConvertAll(hero => hero.UID).ToArray());
            HallFrame.ClickBack(true);
            App.UI.Active(FrameID.CONNECTING_FRAME);
            return;
        }
        if (_selected.Count == 0 || !PVEConfig.dic.ContainsKey(_pveID))
        {
            return;
        }
        PVEConfig conf = PVEConfig.dic[_pveID];
        if (App.Prop.Player.Vigor < conf.vigorCost)
        {
            App.UI.ErrorMsg("体力不足");
            return;
        }
        App.RPC.Remote.pveBattleStart(_pveID, _selected.ConvertAll(hero => hero.UID).ToArray());
        HallFrame.ClickBack(true);
        App.UI.Active(FrameID.CONNECTING_FRAME);
    }
}
