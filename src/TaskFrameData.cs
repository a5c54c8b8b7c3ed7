/// <summary>
/// Opening data for TASK_FRAME carrying a TaskFrame.Type; Clone keeps that Type, where the base
/// Clone would drop it.
/// </summary>
class TaskFrameData : UIData
{
    public TaskFrame.Type TaskType { get; private set; }

    public TaskFrameData(TaskFrame.Type taskType)
        : base(FrameID.TASK_FRAME)
    {
        TaskType = taskType;
    }

    public override UIData Clone()
    {
        return new TaskFrameData(TaskType);
    }
}
