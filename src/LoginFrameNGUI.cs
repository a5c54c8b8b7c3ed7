/*
 * Holds public references to a screen's widgets: logo, version and server labels, announcement
 * objects, a loading bar, an enter button, an account input and a server list. It has no logic, so
 * other code reads and drives these fields.
 */
using UnityEngine;

public class LoginFrameNGUI : MonoBehaviour
{
    public UISprite LogoSprite;
    public UILabel VersionLabel;
    public UILabel CurServerLabel;
    public UILabel LabAnnounceLabel;
    public GameObject AnnounceObjObj;
    public GameObject ActObjObj;

    public GameObject LoadingBarObj;
    public UISprite LoadingFGSprite;
    public GameObject LoadingThumbObj;

    public GameObject BtnEnterObj;
    public UIEventListener BtnEnterListener;
    public UIEventListener BtnChooseListener;
    public UIInput AccountInput;

    public GameObject ServersObj;
    public UIGrid ServerRootGrid;
    /// <summary>
    /// Server button template, cloned under ServerRootGrid.
    /// </summary>
    public ServerScript ServerTmpScript;
    public ServerScript LastServerScript;
}
