/// <summary>
/// Text entry popup: the player's new name, or a gift key in gift-key mode.
/// </summary>
internal class PlayerNameFrame : BaseFrame
{
    private bool _giftKeyMode;
    /// <summary>
    /// A forced naming cannot be closed without a name.
    /// </summary>
    private bool _isForce;

    public PlayerNameFrame() : base(FrameID.PLAYER_NAME_FRAME, "PlayerNameFrame")
    {
    }

    private PlayerNameFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<PlayerNameFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnCloseListener.onClick = (go) =>
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.TitleLabel.text = _giftKeyMode ? "输入礼包码" : "输入名字";
            Script.NameInput.text = string.Empty;
            Script.BtnCloseListener.gameObject.SetActive(!_isForce);
        }
    }

    public static void ActiveFrame(bool giftKeyMode, bool isForce)
    {
        var frame = App.UI.GetFrame(FrameID.PLAYER_NAME_FRAME) as PlayerNameFrame;
        if (frame != null)
        {
            frame._giftKeyMode = giftKeyMode;
            frame._isForce = isForce;
        }
        App.UI.Active(FrameID.PLAYER_NAME_FRAME);
    }
}
