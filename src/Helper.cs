/*
 * Sets up the battle cameras at run time. It finds tk2dObj, moves it to the origin, makes sure it
 * has a BattleApp, and fills BattleApp.Cameras with tk2dCamera components taken from scene objects
 * found by name. AttachHelp is the entry point. InitCamera adds a tk2dCamera where one is missing,
 * sets the native resolution from BattleSysConf, and adds a single override with width and height
 * -1.
 */
using UnityEngine;
public class Helper : MonoBehaviour
{
    public static void AttachHelp()
    {
        AttachCamera();
    }


    static void AttachCamera()
    {
        GameObject go = GameObject.Find("tk2dObj");
        go.transform.position = new Vector3(0,0,0);
        BattleApp bat = go.GetComponent<BattleApp>();
        if (bat == null)
        {	
            bat = go.AddComponent<BattleApp>();
        }

        // A third slot is made for the battle UI camera when its "GameObject" is in the scene.
        bat.Cameras = new tk2dCamera [GameObject.Find("GameObject") != null ? 3 : 2];

        //2D
        go = GameObject.Find("tk2dCamera");
        InitCamera(go, 0, bat);

        //skill
        go = GameObject.Find("tk2dCamera_Main_Skill");
        InitCamera(go, 1, bat);

        //battle ui
        go = GameObject.Find("GameObject");
        // When GameObject is absent, go is null and InitCamera does nothing, matching the two-slot
        // array.
        InitCamera(go, 2, bat);
    }


    static void InitCamera(GameObject go, int idx, BattleApp battle)
    {
        if (go != null)
        {
            tk2dCamera c = go.GetComponent<tk2dCamera>(); 
            if (c == null)
            {
                c = go.AddComponent<tk2dCamera>();
            }

            battle.Cameras[idx] = c;

            c.nativeResolutionWidth = BattleSysConf.ScreenWidth;
            c.nativeResolutionHeight = BattleSysConf.ScreenHeight;
            c.resolutionOverride = new tk2dCameraResolutionOverride [1];
            c.resolutionOverride[0] = new tk2dCameraResolutionOverride ();
            c.resolutionOverride[0].name = go.name;

            c.resolutionOverride[0].width = -1;
            c.resolutionOverride[0].height = -1;           
        }
    }
}
