/// <summary>
/// Read-only state of one gacha, filled by Parse from a GachaWrap. gachaID 1, 2 and 3 map to
/// copper, gold and mysterious; any other number is kept as an unnamed enum value. IsPayed is the
/// inverse of the wrap's isFirst, so isFirst true gives false. UsedFreeCount alone can be set
/// afterwards.
/// </summary>
internal class GachaStateProp
{
    #region properties
	private GachaType _gachaType;
	private int _usedFreeCount;
	private long _lastFreeTime;
	private bool _isPayed;
    public GachaType Type
    {
        get
        {
			return _gachaType;
        }
    }
    public int UsedFreeCount
    {
        get
        {
			return _usedFreeCount;
        }
		set
		{
			_usedFreeCount = value;
		}
    }
    public long LastFreeTime
    {
        get
        {
			return _lastFreeTime;
        }
    }
    public bool IsPayed
    {
        get
        {
			return _isPayed;
        }
    }
    #endregion
    #region enum GachaType
    public enum GachaType
    {
        copper = 1,
		gold = 2,
		mysterious = 3
    }
    #endregion
    #region method
    public void Parse(GachaWrap wrap)
    {
		_gachaType = (GachaType)wrap.gachaID;
		_usedFreeCount = wrap.dailyCount;
		_lastFreeTime = wrap.lastTime;
		_isPayed = !wrap.isFirst;

		Logger.LogMsg("_gachaType = " + _gachaType + ", _leftFreeCount = " + _usedFreeCount + ", _lastFreeTime = " + _lastFreeTime + ", ispayed = " + _isPayed);
    }
    #endregion
}
