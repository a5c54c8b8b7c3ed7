/// <summary>
/// The player's record of one daily stage group: tries used today and the time of the last one.
/// </summary>
class PVEGroupProp
{
    private int _id;

    public PVEGroupProp(int groupID)
    {
        _id = groupID;
    }

    public int ID { get { return _id; } }
    public PVEGroupConfig Conf { get { return PVEGroupConfig.dic[_id]; } }
    public int DailyCount { get; set; }
    /// <summary>
    /// UTC ms of the last try, 0 if none.
    /// </summary>
    public long LastTime { get; set; }

    public void ParseWrap(PVEGroupWrap wrap)
    {
        DailyCount = wrap.dailyCount;
        LastTime = wrap.lastTime;
    }
}
