/// <summary>
/// Level-up popup, tried once per level the result screen's EXP bar passes.
/// </summary>
internal class LevelUpFrame : BaseFrame
{
    public LevelUpFrame() : base(FrameID.LEVEL_UP_FRAME, "LevelUpFrame")
    {
    }

    /// <summary>
    /// Shows the popup unless it is already up.
    /// </summary>
    public static void TryActive()
    {
        if (App.UI.GetActivedFrame(FrameID.LEVEL_UP_FRAME) == null)
        {
            App.UI.Active(FrameID.LEVEL_UP_FRAME);
        }
    }
}
