/// <summary>
/// What a frame is opened with; HallState.UIStack keeps clones of it for the back button.
/// </summary>
class UIData
{
    public FrameID ID { get; private set; }

    public UIData(FrameID id)
    {
        ID = id;
    }

    public virtual UIData Clone()
    {
        return new UIData(ID);
    }
}
