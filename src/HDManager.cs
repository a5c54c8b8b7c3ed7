/*
 * Android platform bridge: a MonoBehaviour that calls methods on the current Unity activity and
 * receives the results back as strings. Login runs LoginPlat, then CheckUpdate, then the
 * activity's Login. LoginCallBack takes the returned "uid,token", and a coroutine posts both to
 * the login URL and sets the inherited _isLogined flag from the JSON reply. LoginServer then
 * authenticates the stored uid with the game server over RPC. Pay and the interface members rely
 * on payment fields and handlers held by BasePlatFunc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class HDManager : BasePlatFunc, IPlatCallBack, IPlatFuncs{ 

	private static string LOGIN_URL { get { return SysConf.LOGIN_URL; } }
	
	private Dictionary<string,object> parameters;
    private string uid;
    private string token;
    /// <summary>
    /// Runs once when Unity starts the component. DontDestroyOnLoad keeps the object, with its uid
    /// and token, across scene loads. The parameters dictionary must exist before SetParameter is
    /// used.
    /// </summary>
    void Start()
    {

        DontDestroyOnLoad(this);
        parameters = new Dictionary<string, object>();
        
        Init();
    }

    private void Init()
    {
        // Every native call follows this pattern: get UnityPlayer.currentActivity, then call a
        // method on it by name.
        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        androidJavaObject.Call("Init", gameObject.name);
    }

    public void QuickLogin()
    {
    }

    public void Logout()
    {
    }

    public void Invite()
    {
    }

    public void Pay(string payID)
    {
        Debug.Log("Pay()    payID = " + payID);

        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        
        LoginFrame loginFrame = App.UI.GetFrame(FrameID.LOGIN_FRAME) as LoginFrame;
        // The zone id comes from the server selected on the login frame, so that frame must exist
        // and have a current server.
        int zoneId = loginFrame.CurServerInfo.ServerID;

        // The first argument packs three values with commas; for example, payID "p1", zone 3 and
        // good 7 become "p1,3,7". payGoodID, payAmount and payGoodName are not declared here and
        // come from the base class.
        androidJavaObject.Call("Pay", payID + "," + zoneId + "," + payGoodID, payAmount, payGoodName, App.Prop.Player.Name, App.Prop.Account.UID.ToString(), "钻石");
    }

    public void Blog()
    {
    }

    public void Share()
    {
    }

    public void SetParameter(string label, object obj)
    {
        // Removing first makes a repeated label replace its earlier value instead of throwing on
        // Add.
        if (parameters.ContainsKey(label))
        {
            parameters.Remove(label);
        }
        parameters.Add(label, obj);
    }

    public void ClearParams()
    {
        parameters.Clear();
    }

    public void Pause()
    {   
    }

    public void Quit()
    {
        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        androidJavaObject.Call("Quit");
    }

    public void ShowToolBar(bool isShow)
    {
        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        androidJavaObject.Call("ShowToolBar", isShow);
    }

    public void ShowAccountManager()
    {
        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        androidJavaObject.Call("ChangeAccount");
    }
    public void LoginCallBack(string loginResult)
    {
        Debug.Log("LDManager::LoginCallBack()");
        // Expects exactly two comma-separated parts; for example, "1001,abc" gives uid "1001" and
        // token "abc". Any other count is logged and the login stops there.
        string[] loginResultArray = loginResult.Split(',');
        if (loginResultArray.Length != 2)
        {
            Debug.LogError("LoginCallBack() error loginResult parts = " + loginResultArray.Length);
            return;
        }
        uid = loginResultArray[0];
        token = loginResultArray[1];
        // uid must be set here before LoginGame runs, since playerAuth sends it.
        StartCoroutine(CoroutineLoginServer());
    }

    public bool isPlat()
    {
        return true;
    }

    public string GetPlatName()
    {
        return "HD_Android";
    }

    public int GetPlatPayConfig()
    {
        return 0;
    }

    public void LoginPlat()
    {
        CheckUpdate();
    }

    public void LoginServer()
    {
        LoginGame();
    }

    private IEnumerator CoroutineLoginServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("gameuserid", uid);
        WWW www = new WWW(LOGIN_URL, form);
        // Yielding on the WWW suspends the coroutine until the request finishes.
        yield return www;
        string result = www.text;
        Debug.LogError("www.text = " + result);
        // There are four outcomes. A network error or a "maintain" reply shows a message and quits
        // once it is confirmed. A JSON reply with state.code 1 marks the login done. Any other
        // code shows a failure message without quitting, and a reply that does not parse also
        // quits.
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);

            MsgFrame.ActiveOK("登录失败！", delegate
            {
                Application.Quit();
            });
        }
        else if (result.Equals("maintain"))
        {
            MsgFrame.ActiveOK("登录服务器正常维护中，请稍后！", delegate
            {
                Application.Quit();
            });
        }
        else
        {
            SimpleJSON.JSONNode temp;
            if (IsJson(result, out temp))
            {
                Debug.Log(temp["state"]["code"].AsInt);

                if (temp["state"]["code"].AsInt == 1)
                {
                    _isLogined = true;
                }
                else
                {
                    _isLogined = false;
                    MsgFrame.ActiveOK("登录失败！", delegate { });
                }
            }
            else
            {
                Debug.Log("Login NO result");

                _isLogined = false;

                MsgFrame.ActiveOK("登录失败！", delegate
                {
                    Application.Quit();
                });
            }
        }
    }

    private bool IsJson(string text, out SimpleJSON.JSONNode temp)
    {
        // Whether the text is JSON is judged only by whether SimpleJSON returns a node.
        temp = SimpleJSON.JSON.Parse(text);
        return temp != null;
    }

    public void LoginGame()
    {
        Debug.Log("LoginGame()");
        // The platform name sent here comes from GetPlatName, so the server receives "HD_Android".
        App.RPC.Remote.playerAuth(uid, SysConf.VERSION, "andorid", true, GetPlatName(), "20", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    public void PlatLoginResp(string loginResp)
    {
    }

    public bool isShowToolBarButton()
    {
        return false;
    }

    public void CheckUpdate()
    {
        // Passes "false" directly, so CheckUpdateCallBack always goes on to the native Login.
        CheckUpdateCallBack("false");
    }

    public void CheckUpdateCallBack(string checkResult)
    {
        // bool.Parse accepts only "true" or "false" (in any case, with surrounding spaces allowed)
        // and throws on other text; "true" logs and stops without logging in.
        bool result = bool.Parse(checkResult);

        if (result)
        {
            Debug.LogError("Need Update");
            return;
        }
        else
        { 
            Debug.Log("Login------------------------------");   
        }


        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        androidJavaObject.Call("Login");
    }

    #region implement IPlatFuncs interface
    /// <summary>
    /// Each explicit IPlatFuncs member forwards to the inherited member of the same name, so calls
    /// through the interface reach the BasePlatFunc behaviour.
    /// </summary>
    string IPlatFuncs.GetUID()
    {
        return GetUID();
    }

    void IPlatFuncs.SetUID(string uid)
    {
        SetUID(uid);
    }

    bool IPlatFuncs.isLogined()
    {
        return isLogined();
    }

    void IPlatFuncs.SetPay(int goodID, int count, int amount, string goodName, string goodDesc)
    {
        SetPay(goodID, count, amount, goodName, goodDesc);
    }

    bool IPlatFuncs.IsNeedPayID()
    {
        return IsNeedPayID();
    }

    void IPlatFuncs.SetPayCallBack(Action<PlatConfig.PayResult> PayCallBack)
    {
        SetPayCallBack(PayCallBack);
    }

    void IPlatFuncs.SetLoginCallBack(Action<string> loginCallBack)
    {
        SetLoginCallBack(loginCallBack);
    }

    void IPlatFuncs.SetSwitchCallBack(Action<string> switchCallBack)
    {
        SetSwitchCallBack(switchCallBack);
    }

    void IPlatFuncs.SetResumeCallBack(Action resumeCallBack)
    {
        SetResumeCallBack(resumeCallBack);
    }

    void IPlatFuncs.SetQuitCallBack(Action quitCallBack)
    {
        SetQuitCallBack(quitCallBack);
    }

    void IPlatFuncs.RoleLogin()
    {
        RoleLogin();
    }
    #endregion

    #region implement IPlatCallBack interface
    /// <summary>
    /// The IPlatCallBack members likewise forward native results to the inherited handlers.
    /// </summary>
    void IPlatCallBack.PayCallBack(string payResult)
    {
        PayCallBack(payResult);
    }

    void IPlatCallBack.QuitCallBack()
    {
        QuitCallBack();
    }

    void IPlatCallBack.ResumeCallBack()
    {
        ResumeCallBack();
    }

    void IPlatCallBack.SwitchCallBack(string switchResult)
    {
        SwitchCallBack(switchResult);
    }
    #endregion
}
