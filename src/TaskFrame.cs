/// <summary>
/// Frame loaded from the TaskFrame view under TASK_FRAME; Type lists Common and Daily.
/// </summary>
internal class TaskFrame : BaseFrame
{
    public enum Type
    {
        Common,
        Daily,
    }

    public TaskFrame() : base(FrameID.TASK_FRAME, "TaskFrame")
    {
    }
}
