/// <summary>
/// Read-only shop entry filled by Parse from a CommodityWrap: uid, item id, award type, count and
/// price. The award type is cast from the wrap's integer without checking it against the enum.
/// Until Parse runs, every value is zero. Each parse logs the item id and price.
/// </summary>
internal class CommodityProp
{
	#region fields
    private long _uid;
    private int _itemID;
    private PlayerProp.AwardType _awardType;
    private int _counts;
    private int _price;
	#endregion
    #region properties
    public long UID
    {
        get
        {
            return _uid;
        }
    }
    public int ItemID
    {
        get
        {
			return _itemID;
        }
    }
    internal PlayerProp.AwardType AwardType
    {
		get
		{
			return _awardType;
		}
    }
    public int Counts
    {
        get
        {
			return _counts;
        }
    }
    public int Price
    {
        get
        {
			return _price;
        }
    }
    #endregion
    #region method
    public void Parse(CommodityWrap wrap)
    {
        _uid = wrap.uid;
        _itemID = wrap.item_id;
        _awardType = (PlayerProp.AwardType)wrap.award_type;
        _counts = wrap.counts;
        _price = wrap.price;
        Logger.LogMsg("CommodityProp::Parse() id = " + wrap.item_id + ", price = " + wrap.price);
    }
    #endregion
}
