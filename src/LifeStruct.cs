/// <summary>
/// Plain record of a time length, current and previous life values, a LifeBar and a Visable flag.
/// </summary>
internal class LifeStruct
{
    public float TimeLength;
    public float CurLifeValue;
    public float PreLifeValue;
    public LifeBar LifeBar;
    public bool Visable;
}
