/*
 * Drives the login screen through two states keyed on LoadingPercent. While it is below 0.9999,
 * Refresh shows a loading bar that Update advances. Once InitData has run, Refresh shows the
 * chosen server, the enter and choose buttons, the account field and the announcement. Active
 * rebuilds one button per ServerConf entry from a hidden template and requests the announcement
 * text, whose callback can arrive at any later time. Server buttons and the last-server entry
 * write _curServerInfo and call Refresh, and the enter button connects to that server; DeActive
 * destroys the buttons and releases the frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework;
using UnityFramework.Resource;

class LoginFrame : BaseFrame
{
    private ServerConf.ServerInfo _curServerInfo;

    /// <summary>
    /// Last announcement text received; Refresh reads it to decide whether the announcement panel
    /// is shown, so it outlives the panel's label.
    /// </summary>
    private string announcement = string.Empty;

    /// <summary>
    /// Logo choice for Active: a non-empty LOGONAME wins, otherwise ISLOL picks between two
    /// built-in sprite names.
    /// </summary>
    public static bool ISLOL = true;

    public static string LOGONAME = string.Empty;

    /// <summary>
    /// Server buttons created by Active; ClearServerObjs destroys them so repeated activations do
    /// not stack duplicates.
    /// </summary>
    private List<GameObject> _serverObjs = new List<GameObject>();

    /// <summary>
    /// NGUI color tags indexed by ServerInfo.Status, so Status must be 0, 1 or 2; STATUS_STR holds
    /// the matching status labels in the same colors and order.
    /// </summary>
    private static string[] STATUS_COLOR = new string[]
    {
        "[11fb32]",
        "[ffcc11]",
        "[e60000]"
    };
    private static string[] STATUS_STR = new string[]
    { 
        "[11fb32]新区[-]", 
        "[ffcc11]拥挤[-]",
        "[e60000]爆满[-]"
    };
    /// <summary>
    /// Only affects the loading state of Refresh; once loading is complete the bar is hidden
    /// regardless of this flag.
    /// </summary>
    private bool m_bShowLoadingBar = true;
    /// <summary>
    /// Null whenever the frame object is not loaded, so every use below is guarded by a null check,
    /// the announcement's load callback too.
    /// </summary>
    private LoginFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<LoginFrameNGUI>() : null; } }

    /// <summary>
    /// Loading progress read on a 0 to 1 scale; at or above 0.9999 the frame counts as loaded.
    /// </summary>
    public float LoadingPercent { get; set; }

    public ServerConf.ServerInfo CurServerInfo { get { return _curServerInfo; } }

    public LoginFrame() :
        base(FrameID.LOGIN_FRAME, "LoginFrame")
    {

    }

    public override void Init()
    {
        if (Script)
        {
            // Hides the server template so only the copies made by GetServerBtn appear in the
            // grid.
            Script.ServerTmpScript.gameObject.SetActive(false);
        }

        base.Init();
    }
    public void ShowLoadingBar(bool flag)
    {
        m_bShowLoadingBar = flag;
    }
    public override void Active()
    {
        Camera.main.backgroundColor = Color.black;
        if (Script != null)
        {
            if(!string.IsNullOrEmpty(LOGONAME))
            {
                Script.LogoSprite.spriteName = LOGONAME;
            }
            else
            {
                Script.LogoSprite.spriteName = ISLOL ? "logo360" : "logo1";
            }
            						
            // InitData is called only from here, so if LoadingPercent reaches 1 later, the button
            // handlers and _curServerInfo are set only on a later Active.
            if (LoadingPercent >= 0.9999f)
            {
                InitData();
            }

            ClearServerObjs();
            // Walks the list from the end, so with 3 servers the indexes passed are 2, 1, 0;
            // GetServerBtn encodes the index in each copy's name, independent of creation order.
            for (int i = ServerConf.ServerList.Count - 1; i >= 0; i--)
            {
                GameObject serverObj = GetServerBtn(ServerConf.ServerList[i], i);
                _serverObjs.Add(serverObj);
            }
            // Asks the NGUI grid to lay out the new children on its next update.
            Script.ServerRootGrid.repositionNow = true;
            
			if (! string.IsNullOrEmpty(SysConf.ANNOUNCEMENT_URL) )
			{
			    // Requested on each activation with a non-empty URL; the text arrives later
			    // through OnAnnounceLoaded.
			    UFResource.ReqText(SysConf.ANNOUNCEMENT_URL, OnAnnounceLoaded);
			}
        }
        base.Active();
    }

    void OnAnnounceLoaded(string text)
    {
        Logger.LogError("announce=" + text);
        announcement = text;
        // The frame may have been released while the text loaded; the next Active loads it again.
        if (Script == null)
        {
            return;
        }
		
        Script.LabAnnounceLabel.text = text;
        // The choose button is active only in the loaded login view, so the panel is shown at once
        // there; in the loading or server-list views Refresh shows it later from the stored text.
        if (Script.BtnChooseListener.gameObject.activeInHierarchy)
        {
            Script.AnnounceObjObj.SetActive(!string.IsNullOrEmpty(text));
        }
    }
    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            if (LoadingPercent >= 0.9999f)
            {
                Script.VersionLabel.text = TextConfig.dic[801].value + SysConf.VERSION;

                Script.CurServerLabel.text = _curServerInfo.Name;
                // Status indexes both tables; a value outside 0 to 2 throws
                // IndexOutOfRangeException.
                Script.LastServerScript.Name.text = STATUS_COLOR[_curServerInfo.Status] + _curServerInfo.Name + "[-]";
                Script.LastServerScript.State.text = STATUS_STR[_curServerInfo.Status];

                // Switches to the login view: loading bar, server list and ActObj hidden; enter
                // and choose buttons shown.
                Script.LoadingBarObj.SetActive(false);
                Script.ActObjObj.SetActive(false);
                Script.ServersObj.SetActive(false);
                Script.BtnEnterObj.SetActive(true);                
                Script.BtnChooseListener.gameObject.SetActive(true);
                Script.AnnounceObjObj.SetActive(!string.IsNullOrEmpty(announcement));

                // The account field is visible only on platforms other than iOS, Android and the
                // Windows player, such as the editor.
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                    case RuntimePlatform.WindowsPlayer:
                        Script.AccountInput.gameObject.SetActive(false);
                        break;
                    default:
                        Script.AccountInput.gameObject.SetActive(true);
                        break;
                }
                Script.AccountInput.text = App.Prop.Account.Name;

				// On the Windows player the hidden field is filled with a fixed account string,
				// which the enter button then submits as the account name.
				if( Application.platform == RuntimePlatform.WindowsPlayer )
				{
	                Script.AccountInput.text = "100000001";
				}
            }
            else
            {
                // Loading state: no version text, and only the loading bar may be shown.
                Script.VersionLabel.text = string.Empty;

                Script.LoadingBarObj.SetActive(m_bShowLoadingBar);
                Script.ActObjObj.SetActive(false);
                Script.ServersObj.SetActive(false);
                Script.BtnEnterObj.SetActive(false);
                Script.AnnounceObjObj.SetActive(false);
                Script.BtnChooseListener.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Prepares the loaded state: wires the three buttons, picks the current server and marks
    /// loading as complete so Refresh shows the login view.
    /// </summary>
    void InitData()
    {
        if (Script)
        {
            

            Script.BtnEnterListener.onClick = (GameObject go) =>
            {
                // Without a platform login the press only starts that login; a press after it
                // succeeds stores the typed account name and the server, opens the RPC connection
                // and switches to the connecting frame.
                if (!App.PlatMgr.platFuc.isLogined())
                {
                    App.PlatMgr.platFuc.LoginPlat();
                }
                else
                {
                    App.Prop.Account.Name = Script.AccountInput.text;
                    App.Prop.Account.ServerInfo = _curServerInfo;

                    App.RPC.ConnectServer(_curServerInfo.Addr, _curServerInfo.Port);

                    App.UI.Active(FrameID.CONNECTING_FRAME);
                }
            };

            Script.BtnChooseListener.onClick = (GameObject go) =>
            {
                // Opens the server list view and hides everything the login view shows.
                Script.ServersObj.SetActive(true);
                Script.BtnEnterObj.SetActive(false);
                Script.BtnChooseListener.gameObject.SetActive(false);
                Script.AnnounceObjObj.SetActive(false);
                Script.AccountInput.gameObject.SetActive(false);
            };


            Script.LastServerScript.Listener.onClick = (GameObject go) =>
            {
                // Refresh sets ServersObj inactive, so this entry returns to the login view
                // without changing the server.
                Refresh();
            };

            _curServerInfo = App.Prop.Account.ServerInfo;
            // A saved server that ServerConf no longer lists falls back to the last entry of
            // ServerList, e.g. index 3 with 4 servers.
            if (!ServerConf.HasServerInfo(_curServerInfo))
            {
                _curServerInfo = ServerConf.ServerList[ServerConf.ServerList.Count - 1];
            }
            LoadingPercent = 1f;
        }
    }

    GameObject GetServerBtn(ServerConf.ServerInfo info, int idx)
    {
        // Copies the hidden template; the copy is parented to the grid with zero local position
        // and unit scale so the grid decides its placement.
        GameObject getObj = GameObject.Instantiate(Script.ServerTmpScript.gameObject) as GameObject;
        if (getObj)
        {
            // Four-digit name that falls as the index rises: index 0 gives "9999", index 12 gives
            // "9987".
            getObj.name = (9999-idx).ToString("D4");
            getObj.transform.parent = Script.ServerRootGrid.transform;
            getObj.transform.localPosition = Vector3.zero;
            getObj.transform.localScale = Vector3.one;
            ServerScript getScript = getObj.GetComponent<ServerScript>();

            NGUITools.SetActive(getObj, true);

            getScript.Name.text = STATUS_COLOR[info.Status] + info.Name + "[-]";
            getScript.State.text = STATUS_STR[info.Status];

            // Choosing a server only updates _curServerInfo and reruns Refresh, which also closes
            // the server list.
            getScript.Listener.onClick = (GameObject g) =>
            {
                _curServerInfo = info;
                Refresh();
            };
        }
        return getObj;
    }

    public override void DeActive()
    {
        base.DeActive();

        // Buttons are destroyed after base.DeActive and before Release; the next Active rebuilds
        // them.
        ClearServerObjs();

        Release();
    }

    public override void Update()
    {
        base.Update();
        if (Script != null && Script.LoadingBarObj.activeInHierarchy)
        {
            // Maps progress onto 0.15 to 0.85 of the fill: 0 gives 0.15, 0.5 gives 0.5, 1 gives
            // 0.85. The thumb moves 580 units across, reaching 290 at half.
            Script.LoadingFGSprite.fillAmount = Mathf.Min(1, 0.15f + LoadingPercent * 0.7f);
            Script.LoadingThumbObj.transform.localPosition = new Vector3(580f * LoadingPercent, 0, 0);
        }
    }
    void ClearServerObjs()
    {
        for (int i = 0; i < _serverObjs.Count; i++)
        {
            GameObject.Destroy(_serverObjs[i]);
        }
        // Emptied after destruction so the list holds no destroyed objects.
        _serverObjs.Clear();
    }
}
