/// <summary>
/// 登录状态: LoginFrame with its loading finished, so its Active wires the enter and server
/// buttons. The connection the enter button opens authenticates instead of resuming a session.
/// </summary>
class LoginState : BaseState
{
    public LoginState() : base(StateID.LOGIN_STATE) { }

    public override void Enter()
    {
        base.Enter();
        LoginFrame frame = App.UI.GetFrame(FrameID.LOGIN_FRAME) as LoginFrame;
        frame.LoadingPercent = 1f;
        App.UI.Active(FrameID.LOGIN_FRAME);
    }

    public override void OnConnected()
    {
        Logger.LogMsg("OnConnected called");
        App.PlatMgr.platFuc.LoginServer();
    }
}
