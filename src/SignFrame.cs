/// <summary>
/// Daily sign-in. The hub hides its back button under this screen, so it closes by its own button.
/// </summary>
internal class SignFrame : BaseFrame
{
    public SignFrame() : base(FrameID.SIGN_FRAME, "SignFrame")
    {
    }

    public override void Init()
    {
        SignFrameNGUI script = FrameObj ? FrameObj.GetComponent<SignFrameNGUI>() : null;
        if (script)
        {
            script.BtnCloseListener.onClick = (go) =>
            {
                HallFrame.ClickBack();
            };
        }
        base.Init();
    }
}
