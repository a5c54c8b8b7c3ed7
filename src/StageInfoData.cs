/// <summary>
/// UI data for the stage map: which mode it serves and whether it lists stages or stage groups;
/// Clone copies both.
/// </summary>
class StageInfoData : UIData
{
    public StageInfoFrame.Type StageType { get; private set; }
    public StageInfoFrame.State StageState { get; private set; }

    public StageInfoData(StageInfoFrame.Type stageType, StageInfoFrame.State stageState)
        : base(FrameID.STAGE_INFO_FRAME)
    {
        StageType = stageType;
        StageState = stageState;
    }

    public override UIData Clone()
    {
        return new StageInfoData(StageType, StageState);
    }
}
