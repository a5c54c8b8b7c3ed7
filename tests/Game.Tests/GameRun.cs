using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the start does: a fresh engine, the boot scene, then frames.</summary>
static class GameRun
{
    public static readonly string Assets = FindAssets();

    static string FindAssets([System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "Assets"));
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Ends the previous run (OnApplicationQuit closes its connection) and clears the engine.</summary>
    public static void Fresh(string dataPath = null)
    {
        Player.Quit();
        Player.Reset();
        Application.dataPath = dataPath ?? Assets;
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
    }

    /// <summary>Boots with the persistent data in folder, a new one if none is given.</summary>
    public static void Boot(string folder = null)
    {
        Fresh();
        GameStart.Boot(folder ?? NewFolder());
    }

    /// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
    public static void Until(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done())
                return;
            Player.Frame();
            // Lets the game server's answers arrive between frames.
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "condition not reached in " + maxFrames + " frames");
    }

    public static void BootToLogin(string folder = null)
    {
        Boot(folder);
        Until(() => App.State.ActivedState is LoginState && App.UI.GetActivedFrame(FrameID.LOGIN_FRAME) != null);
        Player.RunFrames(5);
    }

    public static bool HallShown()
    {
        return App.State.ActivedState is HallState && App.UI.GetActivedFrame(FrameID.HALL_FRAME) != null;
    }

    public static void LoginToHall(string folder = null)
    {
        BootToLogin(folder);
        Click("LoginFrame/BtnEnter");
        Until(() => App.PlatMgr.platFuc.isLogined());
        Click("LoginFrame/BtnEnter");
        Until(HallShown);
        Player.RunFrames(3);
    }

    /// <summary>Starts a stage from the open stage map with the heroes clicked on the team screen.</summary>
    public static void StartStage(int stage, params int[] heroes)
    {
        Click("StageInfoFrame/Stages/Stage" + stage);
        Click("StageInfoFrame/Stage/BtnFight");
        foreach (int hero in heroes)
            Click("TeamFrame/Heros/Hero" + hero);
        Click("TeamFrame/BtnStart");
        Until(() => BattleApp.aBattle != null && App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) != null);
        // The debug panel (LOCAL_TEST) turns auto-cast off; the battle as players get it has it on.
        DebugBattle.AutoCastSkill = true;
        DebugBattle.EnemyCanCastSkill = true;
    }

    public static string Screen()
    {
        return UICamera.DumpScreen() + GUI.Dump();
    }

    public static void Click(string path)
    {
        GameObject go = UICamera.FindByPath(path);
        Assert.True(go != null, "no object " + path);
        UICamera.Click(go);
        Player.Frame();
    }
}

/// <summary>A test with the game server stand-in on its own port, and the platform SDK stand-in at its defaults.</summary>
public abstract class WithServer : IDisposable
{
    protected readonly GameServer.Server _server;

    protected WithServer()
    {
        PlatformSDK.Account = "player1";
        PlatformSDK.Token = null;
        PlatformSDK.PayResult = "cancel";
        _server = GameServer.Server.Start(0, GameRun.Assets);
    }

    public void Dispose()
    {
        GameRun.Fresh();
        _server.Dispose();
    }
}
