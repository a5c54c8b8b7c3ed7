/// <summary>
/// Team selection before a battle, pushed on the hub stack.
/// </summary>
internal class TeamFrame : BaseFrame
{
    /// <summary>
    /// Camp fought when the team was opened from the expedition; -1 otherwise.
    /// </summary>
    private int _campID = -1;

    public TeamFrame() : base(FrameID.TEAM_FRAME, "TeamFrame")
    {
    }

    public static void ActiveFrameByCamp(int campID)
    {
        var frame = App.UI.GetFrame(FrameID.TEAM_FRAME) as TeamFrame;
        if (frame != null)
        {
            frame._campID = campID;
        }
        HallFrame.ActiveFrame(new UIData(FrameID.TEAM_FRAME), false);
    }
}
