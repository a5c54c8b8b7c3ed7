using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>PVE battles entered from the hall's stage map, fought on the stand-ins, ended with the server.</summary>
public class BattleTests : WithServer
{
    GameServer.Account Account
    {
        get { return _server.Accounts["player1"]; }
    }

    static void EnterStage(int stage, params int[] heroes)
    {
        GameRun.LoginToHall();
        GameRun.Click("Components/PanBattle");
        GameRun.StartStage(stage, heroes);
    }

    class Seen
    {
        public int Wave, Buffs, Bullets, TapsSpent, StopsEnded, LeftStanding;
        public bool HeroHurt;
    }

    static readonly System.Reflection.FieldInfo MovePaused = typeof(UnitMove).GetField("m_Pause", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    /// <summary>Runs the battle until it ends, tapping each hero card whose skill is ready.</summary>
    static Seen Fight(Func<bool> ended, bool tap)
    {
        Seen seen = new Seen();
        System.Collections.Generic.HashSet<BevUnit> stopped = new System.Collections.Generic.HashSet<BevUnit>();
        BattleState state = (BattleState)App.State.GetState(StateID.BATTLE_STATE);
        for (int frame = 0; frame < 6000 && !ended(); frame++)
        {
            Player.Frame();
            System.Threading.Thread.Sleep(0);
            if (BattleApp.aBattle == null)
                continue;
            seen.Wave = Math.Max(seen.Wave, state.CurWave);
            foreach (BevUnit unit in BattleApp.aBattle.aBevUnitList)
            {
                if (!unit)
                    continue;
                if (unit.aBuffList != null)
                    seen.Buffs = Math.Max(seen.Buffs, unit.aBuffList.Count);
                // A unit whose movement stop has ended walks again, unless it is fighting.
                if (unit.aBuffList != null && unit.aBuffList.Exists(b => b.aBuffFuncs != null && Array.Exists(b.aBuffFuncs, f => !f.aBuffStateFuncConf.canMove)))
                    stopped.Add(unit);
                else if (stopped.Remove(unit))
                {
                    seen.StopsEnded++;
                    if ((bool)MovePaused.GetValue(unit.aUnitMove) && unit.GetComponentInChildren<tk2dSpriteAnimator>(true).CurrentClip.name == "idle")
                        seen.LeftStanding++;
                }
                UnitProp prop = unit.aUnitAttribute.aUnitProp;
                if (prop is HeroProp && prop.CurHP < unit.aUnitAttribute.aMaxHp)
                    seen.HeroHurt = true;
            }
            IList bullets = (IList)typeof(BulletMgr).GetField("m_BulletList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(BattleApp.aBullet);
            seen.Bullets = Math.Max(seen.Bullets, bullets.Count);
            for (int i = 0; tap && i < 5; i++)
            {
                GameObject ready = UICamera.FindByPath("BattleFrame/Hero" + i + "/SkillReady");
                if (ready == null)
                    continue;
                UnitProp hero = state.GetPlayerHero()[i];
                GameRun.Click("BattleFrame/Hero" + i);
                if (hero.CurEP == 0)
                    seen.TapsSpent++;
            }
        }
        Assert.True(ended(), "the battle did not end");
        return seen;
    }

    [Fact]
    public void AStageIsWonAndTheServerGrantsItsBonus()
    {
        EnterStage(1, 0);
        int coin = App.Prop.Player.Coin;
        Fight(() => App.UI.GetActivedFrame(FrameID.BATTLE_WIN_FRAME) != null && App.Prop.Player.ExpTotal > 0, true);
        // PVEConfig's bonus: its EXP count goes to the player, its coins and the monsters' drops on top.
        Assert.Equal(PVEConfig.dic[1].bonusCounts[0], App.Prop.Player.ExpTotal);
        Assert.Equal(Account.Player.coin, App.Prop.Player.Coin);
        Assert.True(App.Prop.Player.Coin >= coin + PVEConfig.dic[1].bonusCounts[1]);
        Assert.Equal(60 - PVEConfig.dic[1].vigorCost, Account.Player.vigor);

        GameRun.Click("BattleWinFrame/BtnExit");
        GameRun.Until(() => App.State.ActivedState is HallState);
        GameRun.Until(() => GameRun.Screen().Contains("Coin label \"" + Account.Player.coin + "\""), 50);
    }

    [Fact]
    public void AWonStageGivesItsMonstersDropsALostOneNone()
    {
        // The drops are the items the stage's hint screen shows, one each, dealt by the server at the start.
        EnterStage(2, 0);
        Fight(() => UICamera.FindByPath("BattleFrame/Lose/BtnLoseExit") != null, false);
        Assert.Empty(Account.Items);
        GameRun.Click("BattleFrame/Lose/BtnLoseExit");
        GameRun.Until(() => UICamera.FindByPath("StageInfoFrame/Stages/Stage1") != null);

        // The next stage, with the team kept picked, starts the hero lost in this one at full HP.
        int item = PVEConfig.dic[1].hintItemIDs[0];
        GameRun.StartStage(1);
        GameRun.Until(() => BattleApp.aBattle.aBevUnitList.Exists(unit => unit && unit.aUnitAttribute.aUnitProp is HeroProp), 100);
        Assert.All(BattleApp.aBattle.aBevUnitList.FindAll(unit => unit && unit.aUnitAttribute.aUnitProp is HeroProp),
            unit => Assert.Equal(unit.aUnitAttribute.aMaxHp, unit.aUnitAttribute.aUnitProp.CurHP));
        Fight(() => App.UI.GetActivedFrame(FrameID.BATTLE_WIN_FRAME) != null && App.Prop.Player.ExpTotal > 0, true);
        Assert.Contains("BattleFrame/Chest(Clone)/ItemIcon/Count label \"1\"", GameRun.Screen());
        GameRun.Until(() => GameRun.Screen().Contains("BattleWinFrame/WinItem0/Icon texture " + ItemConfig.dic[item].icon), 100);
        Assert.DoesNotContain("BattleWinFrame/WinItem1", GameRun.Screen());
        Assert.Equal(1, Account.Items[item]);
        Assert.Equal(1, App.Prop.GetItemByID(item).Count);
    }

    [Fact]
    public void AnEndOfBattleTutorialPutsOffTheWinOnce()
    {
        GameRun.LoginToHall();
        PVEConfig.dic[1].endBattleTutorialID = 901;
        GameRun.Click("Components/PanBattle");
        GameRun.StartStage(1, 0);
        Fight(() => App.UI.GetActivedFrame(FrameID.BATTLE_WIN_FRAME) != null && App.Prop.Player.ExpTotal > 0, true);
        Player.RunFrames(100);
        // One pveBattleWin: the stage's vigor is spent and its EXP paid once.
        Assert.Equal(60 - PVEConfig.dic[1].vigorCost, Account.Player.vigor);
        Assert.Equal(PVEConfig.dic[1].bonusCounts[0], App.Prop.Player.ExpTotal);
    }

    [Fact]
    public void TwoWavesRunWithSkillsBuffsAndBullets()
    {
        EnterStage(2, 0, 1);
        // Music turned off and on during its fade-in comes back at the music volume.
        GameRun.Until(() => GameRun.Screen().Contains("audio bgm_battle volume"), 100);
        App.Prop.Account.SoundOpen = false;
        Player.Frame();
        App.Prop.Account.SoundOpen = true;
        GameRun.Until(() => GameRun.Screen().Contains("audio bgm_battle volume " + App.Prop.Account.BGMVolume), 300);
        // The fade mask covers the big map's width.
        UISprite mask = Array.Find(App.UI.Root.BattleScene.GetComponentsInChildren<UISprite>(true), s => s.spriteName == "blank");
        Assert.True(mask.transform.localScale.x >= BattleApp.aScene.GetSceneWidth());
        Seen seen = Fight(() => App.UI.GetActivedFrame(FrameID.BATTLE_WIN_FRAME) != null && App.Prop.Player.ExpTotal > 0, true);
        Assert.Equal(2, seen.Wave);
        Assert.True(seen.HeroHurt);
        Assert.True(seen.Buffs > 0);
        Assert.True(seen.StopsEnded > 0);
        Assert.Equal(0, seen.LeftStanding);
        Assert.True(seen.Bullets > 0);
        // A tap on a ready card casts the active skill, which spends the hero's EP.
        Assert.True(seen.TapsSpent > 0);
    }

    [Fact]
    public void AWeakTeamLosesAndReturnsToTheHall()
    {
        EnterStage(2, 0);
        Fight(() => UICamera.FindByPath("BattleFrame/Lose/BtnLoseExit") != null, false);
        Assert.Equal(0, App.Prop.Player.ExpTotal);
        GameRun.Click("BattleFrame/Lose/BtnLoseExit");
        GameRun.Until(() => App.State.ActivedState is HallState && App.UI.GetActivedFrame(FrameID.HALL_FRAME) != null);
    }

    [Fact]
    public void TheCavernsOfTimeRefuseByLevelAndTriesAndLeadToABattle()
    {
        // An account at level 7, where the caverns open, that has used its one try at group 303 today.
        GameServer.Account account = GameServer.Account.Create(_server, "player1", 7);
        account.Player.exp = GameServer.Tables.Int(_server.Tables.Row("LevelConfig", 7)[1]);
        account.Groups.Add(new PVEGroupWrap { groupID = 303, dailyCount = 1, lastTime = GameServer.Server.NowMillis() });
        _server.Accounts["player1"] = account;
        GameRun.LoginToHall();

        GameRun.Click("Components/PanCavernsoOfTime");
        GameRun.Click("StageInfoFrame/Stages/Group301");
        GameRun.Click("StageHintFrame/Open/DifficultyItem3");
        GameRun.Until(() => GameRun.Screen().Contains("10级"), 20);
        GameRun.Click("StageHintFrame/BtnBack");
        GameRun.Click("StageInfoFrame/Stages/Group303");
        GameRun.Click("StageHintFrame/Open/DifficultyItem1");
        GameRun.Until(() => GameRun.Screen().Contains("次数已用完"), 20);
        Assert.Null(App.UI.GetActivedFrame(FrameID.TEAM_FRAME));

        // A difficulty the player may enter shows its stage, whose fight leads to the battle.
        GameRun.Click("StageHintFrame/BtnBack");
        GameRun.Click("StageInfoFrame/Stages/Group301");
        GameRun.Click("StageHintFrame/Open/DifficultyItem1");
        GameRun.Click("StageInfoFrame/Stage/BtnFight");
        GameRun.Click("TeamFrame/Heros/Hero0");
        GameRun.Click("TeamFrame/BtnStart");
        GameRun.Until(() => BattleApp.aBattle != null && App.State.ActivedState is BattleState);
        Assert.Equal(301, ((BattleState)App.State.ActivedState).PveID);
    }
}
