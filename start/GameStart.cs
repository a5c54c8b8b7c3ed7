// The start: does the engine's part of the boot scene (the objects it would hold), then runs frames
// driven by typed commands, one a line (wait, show, click, press, release, type, gui, switch, quit).
using System;
using System.IO;
using UnityEngine;

public static class GameStart
{
    /// <summary>Makes the boot scene's objects: the UI root, the tk2d cameras, the battle scene and App.</summary>
    public static void Boot(string persistentPath)
    {
        // The data tables write numbers with '.' decimals.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Application.persistentDataPath = persistentPath;
        Directory.CreateDirectory(persistentPath);
        PlatformSDK.Register();

        GameObject ui = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UIRoot"));
        ui.name = UIMgr.ROOT_NAME;

        tk2dCamera[] cameras = { MakeCamera("tk2dCamera"), MakeCamera("tk2dCamera_Main_Skill") };
        GameObject battleScene = new GameObject("BattleScene");

        // Inactive while its components are added, so that App's fields are set before its Awake.
        GameObject go = new GameObject("App");
        go.SetActive(false);
        // The scene's shader list is art: it stays empty here.
        go.AddComponent<GraphicsResMgr>().shaders = new Shader[0];
        App app = go.AddComponent<App>();
        app.Cameras = cameras;
        app.BattleScene = battleScene;
        go.SetActive(true);
    }

    static tk2dCamera MakeCamera(string name)
    {
        tk2dCamera c = new GameObject(name).AddComponent<tk2dCamera>();
        c.nativeResolutionWidth = BattleSysConf.ScreenWidth;
        c.nativeResolutionHeight = BattleSysConf.ScreenHeight;
        return c;
    }

    /// <summary>Runs one typed command; false once the application has quit.</summary>
    public static bool Command(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return !Player.IsQuit;
        string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "wait":
                // A short pause a frame lets the game server's answers arrive as the frames run.
                for (int n = arg.Length > 0 ? int.Parse(arg) : 1; n > 0 && !Player.IsQuit; n--)
                {
                    Player.Frame();
                    System.Threading.Thread.Sleep(1);
                }
                break;
            case "show":
                output.Write(UICamera.DumpScreen());
                output.Write(GUI.Dump());
                break;
            case "click":
            case "press":
            case "release":
                GameObject target = UICamera.FindByPath(arg);
                if (target == null)
                    output.WriteLine("no object " + arg);
                else if (parts[0] == "click")
                    UICamera.Click(target);
                else
                    UICamera.Press(target, parts[0] == "press");
                Player.Frame();
                break;
            case "switch":
                // The platform's account manager (its toolbar) switches the SDK to another account.
                PlatformSDK.SwitchAccount(arg);
                Player.Frame();
                break;
            case "type":
                string[] pathAndText = arg.Split(new[] { ' ' }, 2);
                GameObject field = UICamera.FindByPath(pathAndText[0]);
                UIInput input = field != null ? field.GetComponent<UIInput>() : null;
                if (input == null)
                    output.WriteLine("no input " + pathAndText[0]);
                else
                    input.text = pathAndText.Length > 1 ? pathAndText[1] : string.Empty;
                Player.Frame();
                break;
            case "gui":
                // The label may hold spaces: a text to fill follows a '=' ("gui PVE ID=101").
                int eq = arg.IndexOf('=');
                if (eq < 0)
                    GUI.Press(arg);
                else
                    GUI.Fill(arg.Substring(0, eq).Trim(), arg.Substring(eq + 1));
                Player.Frame();
                break;
            case "quit":
                Player.Quit();
                break;
            default:
                output.WriteLine("unknown command " + parts[0]);
                break;
        }
        return !Player.IsQuit;
    }

    static int Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-persistent"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Command(line, Console.Out))
                return 0;
        }
        Player.Quit();
        return 0;
    }
}
