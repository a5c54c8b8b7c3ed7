/// <summary>
/// Picks a hero figure as the player's head icon and hands its icon name to the caller.
/// </summary>
internal class SelectHeroFrame : BaseFrame
{
    public delegate void SelectIconCallBack(string icon);

    private SelectIconCallBack _callBack;

    public SelectHeroFrame() : base(FrameID.SELECT_HERO_FRAME, "SelectHeroFrame")
    {
    }

    public static void ActiveFrame(SelectIconCallBack callBack)
    {
        var frame = App.UI.GetFrame(FrameID.SELECT_HERO_FRAME) as SelectHeroFrame;
        if (frame != null)
        {
            frame._callBack = callBack;
        }
        App.UI.Active(FrameID.SELECT_HERO_FRAME);
    }
}
