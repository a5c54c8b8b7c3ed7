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
