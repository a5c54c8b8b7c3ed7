/// <summary>
/// Stage map of the hub: the stages of a chapter (State.Stage) or the stage groups of a mode
/// (State.StageGroup), opened with a StageInfoData.
/// </summary>
internal class StageInfoFrame : BaseFrame
{
    public enum Type
    {
        Common,
        CavernsOfTime,
        Expedition,
        Trials,
    }

    public enum State
    {
        Stage,
        StageGroup,
    }

    public StageInfoFrame() : base(FrameID.STAGE_INFO_FRAME, "StageInfoFrame")
    {
        PointStageId = -1;
    }

    /// <summary>
    /// Stage to point at when the map opens; -1 for none.
    /// </summary>
    public int PointStageId { get; set; }

    /// <summary>
    /// Stage shown last, replayed from the result screen.
    /// </summary>
    public int StageId { get; private set; }

    /// <summary>
    /// Set when leaving a battle so the stage list opens on its last page.
    /// </summary>
    public bool MoveToLastPage { get; set; }

    public void DisplayStageByStageId(int stageId)
    {
        StageId = stageId;
        PointStageId = stageId;
        Refresh();
    }

    /// <summary>
    /// After an account switch: forget the pointed stage and redraw.
    /// </summary>
    public void RefillIconAndRefesh()
    {
        PointStageId = -1;
        MoveToLastPage = false;
        Refresh();
    }
}
