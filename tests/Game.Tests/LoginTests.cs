using System;
using UnityEngine;
using Xunit;

/// <summary>Sign-in, the game server and the hall, as a player reaches them from the login screen.</summary>
public class LoginTests : WithServer
{
    [Fact]
    public void EnterSignsInAndTheHallShowsTheServersPlayer()
    {
        GameRun.LoginToHall();
        GameServer.Account account = _server.Accounts["player1"];
        // A new account starts from PlayerInitConfig row 0.
        Assert.Equal(PlayerInitConfig.dic[0].coin, account.Player.coin);
        string screen = GameRun.Screen();
        Assert.Contains("PlayerName label \"player1\"", screen);
        Assert.Contains("PlayerLevel label \"1\"", screen);
        Assert.Contains("Coin label \"" + account.Player.coin + "\"", screen);
        Assert.Contains("Gold label \"" + account.Player.gold + "\"", screen);
        Assert.Contains("Vigor label \"[ffffff]" + account.Player.vigor + "[-]/", screen);
        Assert.Equal(account.Heros.Count, App.Prop.Heros.Count);
        Assert.Equal("player1", PlayerPrefs.GetString("account"));
    }

    [Fact]
    public void TheSavedSettingsLoadAtBootAndNoPasswordIsKeptInThem()
    {
        // Settings an earlier session saved: effects at volume 0, and a password in plain text.
        string folder = GameRun.NewFolder();
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "PlayerPrefs.txt"), "f\tSEVolume\t0\ns\tpassword\tsecret\n");
        GameRun.LoginToHall(folder);

        Assert.Equal("player1", PlayerPrefs.GetString("account"));
        Assert.DoesNotContain("secret", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "PlayerPrefs.txt")));
        // Effects stay silent at volume 0.
        GameRun.Click("Components/PanEquipCompose");
        GameRun.Click("HallFrame/BtnBack");
        Player.RunFrames(5);
        Assert.DoesNotContain("once common_back", GameRun.Screen());
    }

    [Fact]
    public void TheClockTakesTheServersTime()
    {
        GameRun.LoginToHall();
        // Before the sync the clock reads the machine's time as zone time (TIME_ZONE hours off);
        // the server's UTC milliseconds after sign-in set it.
        GameRun.Until(() => Math.Abs(App.Clock.LocalUTCMillis - GameServer.Server.NowMillis()) < 2000, 100);
    }

    [Fact]
    public void ARefusedTokenShowsTheLoginFailure()
    {
        PlatformSDK.Token = "forged";
        GameRun.BootToLogin();
        GameRun.Click("LoginFrame/BtnEnter");
        GameRun.Until(() => GameRun.Screen().Contains("MsgFrame"), 500);
        Assert.Contains("登录失败", GameRun.Screen());
        Assert.False(App.PlatMgr.platFuc.isLogined());
    }

    [Fact]
    public void TheAccountSwitchReturnsToTheLoginScreen()
    {
        GameRun.LoginToHall();
        PlatformSDK.SwitchAccount("player2");
        GameRun.Until(() => App.State.ActivedState is LoginState && App.UI.GetActivedFrame(FrameID.LOGIN_FRAME) != null);
        Assert.Empty(App.Prop.Heros);
        GameRun.Until(() => App.PlatMgr.platFuc.isLogined());
        GameRun.Click("LoginFrame/BtnEnter");
        GameRun.Until(GameRun.HallShown);
        Player.RunFrames(3);
        Assert.Contains("PlayerName label \"player2\"", GameRun.Screen());
    }

    [Fact]
    public void ADroppedConnectionReconnectsThenAsks()
    {
        GameRun.LoginToHall();
        _server.Dispose();
        // The first drop reconnects at once; that fails too, and the second drop asks (TextConfig 2502).
        GameRun.Until(() => GameRun.Screen().Contains(TextConfig.dic[2502].value.Split('\n')[0]), 2000);
        using (GameServer.Server again = GameServer.Server.Start(0, GameRun.Assets))
        {
            GameRun.Click("MsgFrame/Body/BtnOk");
            GameRun.Until(() => again.Accounts.ContainsKey("player1"));
            GameRun.Until(() => !GameRun.Screen().Contains("MsgFrame"));
            Assert.True(GameRun.HallShown());
        }
    }
}
