/// <summary>
/// The sweep results MopUpHintFrame shows.
/// </summary>
class MopupData
{
    public MopupWrap[] Wraps;

    public MopupData(MopupWrap[] wraps)
    {
        Wraps = wraps;
    }
}
