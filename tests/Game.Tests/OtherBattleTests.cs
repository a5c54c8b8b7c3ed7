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

    /// <summary>
    /// Gives "UID:HP" pairs in aBevUnitList order, with HP cut to an int, such as "1:250 2:0";
    /// equal strings mean the same units ended with the same HP.
    /// </summary>
    static string Units()
    {
        return string.Join(" ", BattleApp.aBattle.aBevUnitList.Select(u => u.UID + ":" + (int)u.aUnitAttribute.aUnitProp.CurHP));
    }

    static void Gui(string command)
    {
        // Sends a debug panel entry the way the console does and throws its output away.
        GameStart.Command("gui " + command, TextWriter.Null);
    }

    /// <summary>Runs frames until the battle ends, tapping a hero card whose skill is ready.</summary>
    static void FightToEnd(Func<bool> ended)
    {
        // The end condition is checked before each frame, and 8000 frames is the limit before the
        // assertion below fails.
        for (int frame = 0; frame < 8000 && !ended(); frame++)
        {
            Player.Frame();
            // Only cards Hero0 to Hero4 are tried, and tapping stops once the state leaves
            // BattleState, because each click runs a frame and can end the battle partway through
            // the loop.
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
        // With this flag the server sends the account into the demo battle on sign-in instead of
        // the hall; it must be cleared once the battle is over.
        _server.FirstBattle = true;
        GameRun.BootToLogin();
        GameRun.Click("LoginFrame/BtnEnter");
        GameRun.Until(() => App.PlatMgr.platFuc.isLogined());
        GameRun.Click("LoginFrame/BtnEnter");
        GameRun.Until(() => App.State.ActivedState is BattleState && BattleApp.aBattle != null);
        Assert.Equal(BattleType.DemoBattle, Battle.BattleType);
        FightToEnd(() => App.State.ActivedState is HallState);
        // The reward message has to name the new hero, which is the first in the client's list.
        GameRun.Until(() => GameRun.Screen().Contains(App.Prop.Heros[0].Name), 100);
        Assert.Contains("MsgFrame", GameRun.Screen());
        Assert.False(_server.Accounts["player1"].FirstBattle);
    }

    [Fact]
    public void AWonExpeditionLeavesTheCampCleared()
    {
        // An account at level 9, where the expedition opens.
        GameServer.Account account = GameServer.Account.Create(_server, "player1", 9);
        // Sets the exp to column 1 of LevelConfig row 9, and the account replaces the default one
        // before login so that sign-in loads it.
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
        // This path does not go through StartStage, so it sets the same auto-cast flags itself.
        DebugBattle.AutoCastSkill = true;
        DebugBattle.EnemyCanCastSkill = true;
        FightToEnd(Won);

        // campBattleEnd: the server keeps the camp cleared and the heroes' camp HP, and pays the camp's coins, which the result shows.
        CampTeamWrap camp = GameServer.Requests.Camps(_server, account)[0];
        // Waits until both the server's camp and the client's copy are marked cleared.
        GameRun.Until(() => camp.cleared && App.Prop.GetCampTeamByID(1).Cleared);
        Assert.True(account.Heros.All(h => h.campHP < 1 || h.campEP > 0));
        // The coin label shows the camp's first award count behind its colour tag.
        Assert.Contains("BattleWinFrame/Coin label \"[19f5ff]+" + camp.awardCounts[0] + "\"", GameRun.Screen());
        GameRun.Click("BattleWinFrame/BtnExit");
        GameRun.Until(() => GameRun.Screen().Contains("StageInfoFrame/Stages/Camp1"));
        GameRun.Click("StageInfoFrame/Stages/Camp1");
        // A cleared camp opened again no longer offers the play button.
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
        // Every hit uses the winner's main skill, so the report is the same for either side
        // winning.
        int skill = HeroConfig.dic[winner.hero_id].mainSkillID;
        BattleReport report = new BattleReport
        {
            info = new BattleReportInfo
            {
                isLeftWin = leftWins,
                leftTeam = new BattleReportTeam { heros = new[] { mine } },
                rightTeam = new BattleReportTeam { heros = new[] { enemy } },
            },
            // Three hits at their timestamps, the last one kills; before them, an effect on a unit no
            // longer on the field from a skill its source does not have, which is passed over.
            reportSkills = Enumerable.Range(0, 3).Select(hit => new BattleReportSkill { timestamp = 1000 + hit * 1500, uid = winner.uid, skillID = skill, targetUIDs = new[] { loser.uid } }).ToArray(),
            reportEffect = Enumerable.Range(0, 3).Select(hit => new BattleReportEffect { timestamp = 1500 + hit * 1500, uid = loser.uid, srcUID = winner.uid, srcSkillImplID = SkillConfig.dic[skill].impSkillIds[0], curHP = 100 * (2 - hit), curEP = 10, srcCurHP = 300, srcCurEP = 10 })
                .Prepend(new BattleReportEffect { timestamp = 800, uid = 12345, srcUID = winner.uid, srcSkillImplID = ImpSkillConfig.dic.Keys.Max() + 1 }).ToArray(),
        };
        (App.State.SetActive(StateID.BATTLE_STATE) as BattleState).StartBattle(report, isReplay);
        FightToEnd(() => Won() || Lost());
        // The replay flag alone decides between PVP and PVP_REPLAY.
        Assert.Equal(isReplay ? BattleType.PVP_REPLAY : BattleType.PVP, Battle.BattleType);
        // The player's hero is on the left team, so the win frame shows only when the left team
        // wins.
        Assert.Equal(leftWins, Won());
    }

    [Fact]
    public void TheDebugPanelReplaysATwoWaveBattleToTheSameEndAndGainsNothing()
    {
        GameRun.LoginToHall();
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured to find the logged exception; the finally block puts it back
        // even if a command throws.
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
        GameRun.Click("Components/PanBattle");
        // Stage 2 with heroes 0 and 1 is expected to be won at its second wave.
        GameRun.StartStage(2, 0, 1);
        FightToEnd(() => Won() || Lost());
        // Waiting for the battle's exp lets the snapshot below be taken after the rewards arrived.
        GameRun.Until(() => App.Prop.Player.ExpTotal > 0);
        string record = Won() + " " + Battle.CurWave + " " + Units();
        Assert.StartsWith("True 2 ", record);
        // Server coin, server vigor, client coin and client exp; any reward from a replay would
        // change this string.
        Func<string> account = () => _server.Accounts["player1"].Player.coin + " " + _server.Accounts["player1"].Player.vigor + " " + App.Prop.Player.Coin + " " + App.Prop.Player.ExpTotal;
        string before = account();

        // From the result screen, then from the hall, watched without taps: the same end, nothing earned.
        for (int i = 0; i < 2; i++)
        {
            // The first pass replays from the result screen; the second goes back to the hall
            // before replaying.
            if (i == 1)
            {
                GameRun.Click("BattleWinFrame/BtnExit");
                GameRun.Until(GameRun.HallShown);
            }
            Gui("Replay");
            GameRun.Until(() => App.Playback.GetMode() == PlayBackMgr.Mode.Replay && BattleApp.aBattle != null);
            // Replays are watched without taps, so only the recorded inputs can decide the end.
            GameRun.Until(() => Won() || Lost(), 8000);
            Assert.Equal(record, Won() + " " + Battle.CurWave + " " + Units());
            // Thirty more frames give any late reward time to arrive before the values are
            // compared.
            Player.RunFrames(30);
            Assert.Equal(before, account());
        }

        // Log Skill and Log add Skill list the skills cast and queued (time, unit, skill), the passive heal too.
        Console.SetOut(log = new StringWriter());
        Gui("Log Skill");
        Gui("Log add Skill");
        Console.SetOut(console);
        // Splitting on "Error: " cuts the log into entries, and exactly two of them must name
        // skill 5 with that text.
        Assert.Equal(2, log.ToString().Split("Error: ").Count(part => part.Contains(" skill:5 治疗")));
    }

    [Fact]
    public void SweepResultsShowEachBattlesOwnCoinsAndTheMergedExtras()
    {
        // The result frame is opened directly, so only the login screen is needed and not a
        // sign-in.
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
        // Each battle's own coins, 101 and 152, are listed apart, while the extra item 4001 is
        // merged to 2 + 3 = 5.
        Assert.Contains("\"101\"", screen);
        Assert.Contains("\"152\"", screen);
        Assert.Contains("ExtraItems", screen);
        Assert.Contains("\"5\"", screen);

        // Opened again with only the first sweep, the frame must rebuild its list instead of
        // keeping the old 152 entry.
        MopUpHintFrame.ActiveFrame(new[] { wraps[0] });
        Player.RunFrames(3);
        Assert.DoesNotContain("\"152\"", GameRun.Screen());
    }
}
