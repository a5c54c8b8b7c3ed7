using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The first battle, report playback, record and replay, sweep results and the debug panel.</summary>
public class OtherBattleTests : WithServer
{
    static BattleState Battle
    {
        get { return (BattleState)App.State.GetState(StateID.BATTLE_STATE); }
    }

    static bool Lost()
    {
        return UICamera.FindByPath("BattleFrame/Lose/BtnLoseExit") != null;
    }

    static bool Won()
    {
        return App.UI.GetActivedFrame(FrameID.BATTLE_WIN_FRAME) != null;
    }

    static string Units()
    {
        return string.Join(" ", BattleApp.aBattle.aBevUnitList.Select(u => u.UID + ":" + (int)u.aUnitAttribute.aUnitProp.CurHP));
    }

    static void Gui(string command)
    {
        GameStart.Command("gui " + command, TextWriter.Null);
    }

    /// <summary>Runs frames until the battle ends, tapping a hero card whose skill is ready.</summary>
    static void FightToEnd(Func<bool> ended)
    {
        for (int frame = 0; frame < 8000 && !ended(); frame++)
        {
            Player.Frame();
            for (int i = 0; i < 5 && App.State.ActivedState is BattleState; i++)
            {
                if (UICamera.FindByPath("BattleFrame/Hero" + i + "/SkillReady") != null)
                    GameRun.Click("BattleFrame/Hero" + i);
            }
        }
        Assert.True(ended(), "the battle did not end");
    }

    [Fact]
    public void TheFirstBattleGivesTheNewHeroThenTheHall()
    {
        _server.FirstBattle = true;
        GameRun.BootToLogin();
        GameRun.Click("LoginFrame/BtnEnter");
        GameRun.Until(() => App.PlatMgr.platFuc.isLogined());
        GameRun.Click("LoginFrame/BtnEnter");
        GameRun.Until(() => App.State.ActivedState is BattleState && BattleApp.aBattle != null);
        Assert.Equal(BattleType.DemoBattle, Battle.BattleType);
        FightToEnd(() => App.State.ActivedState is HallState);
        GameRun.Until(() => GameRun.Screen().Contains(App.Prop.Heros[0].Name), 100);
        Assert.Contains("MsgFrame", GameRun.Screen());
        Assert.False(_server.Accounts["player1"].FirstBattle);
    }

    [Fact]
    public void AWonExpeditionLeavesTheCampCleared()
    {
        // An account at level 9, where the expedition opens.
        GameServer.Account account = GameServer.Account.Create(_server, "player1", 9);
        account.Player.exp = GameServer.Tables.Int(_server.Tables.Row("LevelConfig", 9)[1]);
        _server.Accounts["player1"] = account;
        GameRun.LoginToHall();
        GameRun.Click("Components/PanHeroTRWF");
        GameRun.Click("StageInfoFrame/Stages/Camp1");
        GameRun.Click("CampHintFrame/Open/BtnPlay");
        GameRun.Click("TeamFrame/Heros/Hero0");
        GameRun.Click("TeamFrame/Heros/Hero1");
        GameRun.Click("TeamFrame/BtnStart");
        GameRun.Until(() => BattleApp.aBattle != null && App.State.ActivedState is BattleState);
        Assert.Equal(BattleType.CAMP, Battle.BattleType);
        DebugBattle.AutoCastSkill = true;
        DebugBattle.EnemyCanCastSkill = true;
        FightToEnd(Won);

        // campBattleEnd: the server keeps the camp cleared and the heroes' camp HP.
        CampTeamWrap camp = GameServer.Requests.Camps(_server, account)[0];
        GameRun.Until(() => camp.cleared && App.Prop.GetCampTeamByID(1).Cleared);
        Assert.True(account.Heros.All(h => h.campHP < 1 || h.campEP > 0));
        GameRun.Click("BattleWinFrame/BtnExit");
        GameRun.Until(() => GameRun.Screen().Contains("StageInfoFrame/Stages/Camp1"));
        GameRun.Click("StageInfoFrame/Stages/Camp1");
        Assert.Null(UICamera.FindByPath("CampHintFrame/Open/BtnPlay"));
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void AnArenaReportPlaysToItsRecordedWinner(bool isReplay, bool leftWins)
    {
        GameRun.LoginToHall();
        GameServer.Account account = _server.Accounts["player1"];
        HeroWrap mine = account.Heros[0];
        HeroWrap enemy = GameServer.Requests.Camps(_server, account)[0].heros[0];
        HeroWrap loser = leftWins ? enemy : mine;
        HeroWrap winner = leftWins ? mine : enemy;
        int skill = HeroConfig.dic[winner.hero_id].mainSkillID;
        BattleReport report = new BattleReport
        {
            info = new BattleReportInfo
            {
                isLeftWin = leftWins,
                leftTeam = new BattleReportTeam { heros = new[] { mine } },
                rightTeam = new BattleReportTeam { heros = new[] { enemy } },
            },
            // Three hits at their timestamps, the last one kills.
            reportSkills = Enumerable.Range(0, 3).Select(hit => new BattleReportSkill { timestamp = 1000 + hit * 1500, uid = winner.uid, skillID = skill, targetUIDs = new[] { loser.uid } }).ToArray(),
            reportEffect = Enumerable.Range(0, 3).Select(hit => new BattleReportEffect { timestamp = 1500 + hit * 1500, uid = loser.uid, srcUID = winner.uid, srcSkillImplID = SkillConfig.dic[skill].impSkillIds[0], curHP = 100 * (2 - hit), curEP = 10, srcCurHP = 300, srcCurEP = 10 }).ToArray(),
        };
        (App.State.SetActive(StateID.BATTLE_STATE) as BattleState).StartBattle(report, isReplay);
        FightToEnd(() => Won() || Lost());
        Assert.Equal(isReplay ? BattleType.PVP_REPLAY : BattleType.PVP, Battle.BattleType);
        Assert.Equal(leftWins, Won());
    }

    [Fact]
    public void TheDebugPanelStartsABattleByTypedIdsAndReplaysItToTheSameEnd()
    {
        GameRun.LoginToHall();
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Gui("PVE ID:=abc");
            Gui("Hero ID:=1");
            Gui("Enter PVE Battle");
        }
        finally
        {
            Console.SetOut(console);
        }
        // A non-numeric id is caught and logged; the hall stays.
        Assert.Contains("FormatException", log.ToString());
        Assert.True(App.State.ActivedState is HallState);

        Gui("Enemy cast SKill:");
        Gui("AutoCastSkill:");
        Gui("PVE ID:=1");
        Gui("Enter PVE Battle");
        GameRun.Until(() => BattleApp.aBattle != null && App.State.ActivedState is BattleState);
        Assert.Equal(1, Battle.PveID);
        Assert.Equal(1, Battle.Heros[0].ID);
        FightToEnd(() => Won() || Lost());
        string record = Won() + " " + Units();

        Player.RunFrames(30);
        Gui("Replay");
        GameRun.Until(() => App.Playback.GetMode() == PlayBackMgr.Mode.Replay && BattleApp.aBattle != null);
        FightToEnd(() => Won() || Lost());
        Assert.Equal(record, Won() + " " + Units());
    }

    [Fact]
    public void SweepResultsShowEachBattlesOwnCoinsAndTheMergedExtras()
    {
        GameRun.BootToLogin();
        int coin = (int)PlayerProp.AwardType.COIN, exp = (int)PlayerProp.AwardType.EXP;
        MopupWrap[] wraps =
        {
            new MopupWrap { bonusTypes = new[] { coin, exp }, bonusCounts = new[] { 101, 20 }, itemIDs = new int[0], itemCounts = new int[0], extraItemIDs = new[] { 4001 }, extraItemCounts = new[] { 2 } },
            new MopupWrap { bonusTypes = new[] { coin, exp }, bonusCounts = new[] { 152, 20 }, itemIDs = new[] { 3001 }, itemCounts = new[] { 1 }, extraItemIDs = new[] { 4001 }, extraItemCounts = new[] { 3 } },
        };
        MopUpHintFrame.ActiveFrame(wraps);
        Player.RunFrames(3);
        string screen = GameRun.Screen();
        Assert.Contains("\"101\"", screen);
        Assert.Contains("\"152\"", screen);
        Assert.Contains("ExtraItems", screen);
        Assert.Contains("\"5\"", screen);

        MopUpHintFrame.ActiveFrame(new[] { wraps[0] });
        Player.RunFrames(3);
        Assert.DoesNotContain("\"152\"", GameRun.Screen());
    }
}
