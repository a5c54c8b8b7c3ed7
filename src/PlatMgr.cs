/*
 * Creates the platform object and routes its callbacks. Init loads the prefab at
 * PlatConfig.PLAT_OBJ_NAME, registers five handlers on its BasePlatFunc component and exposes its
 * IPlatFuncs as platFuc. The handlers close the loading frame after a failed, cancelled or empty
 * payment. They also reset game state and return to login on an account switch, and quit on a quit
 * request.
 */
using UnityEngine;

public class PlatConfig
{
	public const string PLAT_OBJ_NAME = "NowPlat/PlatObj";

	#region PayResult
	public enum PayResult
	{
		success,
		fail,
		cancel,
		none
	}
	#endregion
}

internal class PlatMgr
{
    #region properties
    public IPlatFuncs platFuc
    {
        get;
        private set;
    }
    #endregion
    #region method
    public void Init()
    {
		UnityEngine.Object obj = Resources.Load(PlatConfig.PLAT_OBJ_NAME, typeof (UnityEngine.Object));
        // Without the resource nothing is created and platFuc stays null, so callers must check
        // it.
        if (obj != null)
        {
            GameObject platManager = (GameObject)UnityEngine.Object.Instantiate(obj);
            // Instantiate gives the copy a "(Clone)" suffix; this restores the prefab's own name.
            platManager.name = obj.name;
            BasePlatFunc baseManager = platManager.GetComponent<BasePlatFunc>();
            baseManager.SetLoginCallBack(OnPlatLoginCallBack);
            baseManager.SetPayCallBack(OnPlatPayCallBack);
            baseManager.SetSwitchCallBack(OnPlatSwitchCallBack);
            baseManager.SetResumeCallBack(OnPlatResumeCallBack);
            baseManager.SetQuitCallBack(OnPlatQuitCallBack);
            // The interface comes from the GetPlatFunc component, not from BasePlatFunc directly.
            platFuc = platManager.GetComponent<GetPlatFunc>().Get();
        }
    }
    #endregion
    #region callback
    void OnPlatLoginCallBack(string uid)
    {
    }
    
    void OnPlatPayCallBack(PlatConfig.PayResult payResult)
    {
        switch (payResult)
        {
            // Success needs no action here; only fail and cancel show a message, taken from
            // TextConfig entries 702 and 703.
            case PlatConfig.PayResult.success:
                break;
            case PlatConfig.PayResult.fail:
                MsgFrame.ActiveOK(TextConfig.dic[702].value, null);
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
            case PlatConfig.PayResult.cancel:
                MsgFrame.ActiveOK(TextConfig.dic[703].value, null);
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
            case PlatConfig.PayResult.none:
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
        }
    }
    
    void OnPlatSwitchCallBack(string msg)
    {
        Debug.Log("OnPlatSwitchCallBack("+ msg +")");
        // Undoes the session in layers: the server logout, then cached props and tutorial state,
        // then frames, stage icons and the hall UI stack, before LOGIN_STATE becomes active.
        App.RPC.Remote.playerLogout();
        App.Prop.Clear();
        tutorial.Singleton<tutorial.TutorialManager>.Get().Clear();

        App.UI.HideHint(true);
        App.UI.DeActiveAll(new FrameID[] { FrameID.HALL_FRAME });
        StageInfoFrame infoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
        infoFrame.RefillIconAndRefesh();

        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        hallState.UIStack.Clear();

        App.State.SetActive(StateID.LOGIN_STATE);
    }

    void OnPlatResumeCallBack()
    {
    }
    
    void OnPlatQuitCallBack()
    {
        Application.Quit();
    }
    #endregion
}
