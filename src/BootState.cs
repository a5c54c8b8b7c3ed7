/// <summary>
/// 游戏核心初始化状态: loads every data table and the server list through ConfFact and the shared
/// shaders, with LoginFrame's loading bar following ConfFact's counts; when all are in, login.
/// </summary>
class BootState : BaseState
{
    public BootState() : base(StateID.BOOT_STATE) { }

    public override void Enter()
    {
        base.Enter();
        ConfFact.LoadAll();
        App.GraphicsMgr.LoadShareShader();
        App.UI.Active(FrameID.LOGIN_FRAME);
    }

    public override void Update()
    {
        base.Update();
        if (ConfFact.IsAllLoaded)
        {
            App.State.SetActive(StateID.LOGIN_STATE);
            return;
        }
        // Kept below 1 here: LoginFrame takes 1 as "loading done" and only LoginState sets it.
        LoginFrame frame = App.UI.GetFrame(FrameID.LOGIN_FRAME) as LoginFrame;
        frame.LoadingPercent = ConfFact.ReqCount > 0 ? (float)ConfFact.LoadedCount / ConfFact.ReqCount : 0f;
    }
}
