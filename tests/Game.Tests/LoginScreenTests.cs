/*
 * Checks the login screen without a game server: the version label, the server list with its
 * status colours, choosing a server, typing an account, and quitting. Tests boot straight to the
 * login screen, so nothing is signed in.
 */
using UnityEngine;
using Xunit;

public class LoginScreenTests
{
    [Fact]
    public void BootShowsTheLoginScreenAndChoosesAServer()
    {
        GameRun.BootToLogin();
        string screen = GameRun.Screen();
        Assert.Contains("Version label \"版本：1.0.0\"", screen);
        Assert.Contains("BtnEnter [click]", screen);
        Assert.DoesNotContain("ServerRoot", screen);

        GameRun.Click("LoginFrame/BtnChoose");
        screen = GameRun.Screen();
        // Each server of servers.txt, coloured by its status.
        Assert.Contains("label \"[11fb32]风暴之城[-]\"", screen);
        Assert.Contains("label \"[ffcc11]烈焰山谷[-]\"", screen);

        GameRun.Click("ServerRoot/9999");
        Assert.Contains("CurServer label \"风暴之城\"", GameRun.Screen());

        UICamera.FindByPath("LoginFrame/Account").GetComponent<UIInput>().text = "tester";
        // Two frames let the typed text reach the dumped input.
        Player.RunFrames(2);
        Assert.Contains("Account input \"tester\"", GameRun.Screen());
    }

    [Fact]
    public void QuitEndsThroughOnApplicationQuit()
    {
        GameRun.BootToLogin();
        Assert.NotNull(App.UI.GetFrame(FrameID.LOGIN_FRAME).FrameObj);
        // The quit command returns false and marks the player as quit.
        Assert.False(GameStart.Command("quit", System.IO.TextWriter.Null));
        Assert.True(Player.IsQuit);
        // App's DeInit released the frames' views.
        Assert.Null(App.UI.GetFrame(FrameID.LOGIN_FRAME).FrameObj);
    }
}
