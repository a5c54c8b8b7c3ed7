using System.Collections.Generic;

/// <summary>
/// One shop and its goods. A shop with a close time is open only until then (goblin, black market).
/// </summary>
class ShopProp
{
    #region enum ShopType
    /// <summary>
    /// Also the shop id sent with buyShopItem.
    /// </summary>
    public enum ShopType
    {
        normal = 1,
        goblin = 2,
        black = 3,
    }
    #endregion
    #region fields
    private ShopType _type;
    private long _closeTime;
    private List<CommodityProp> _goods = new List<CommodityProp>();
    #endregion
    #region properties
    public ShopType Type
    {
        get { return _type; }
    }
    /// <summary>
    /// UTC ms; 0 = always open.
    /// </summary>
    public long CloseTime
    {
        get { return _closeTime; }
    }
    public bool IsOpened
    {
        get { return _closeTime <= 0 || App.Clock.LocalUTCMillis < _closeTime; }
    }
    public List<CommodityProp> Goods
    {
        get { return _goods; }
    }
    #endregion
    #region method
    public void ParseWrap(ShopWrap wrap)
    {
        _type = (ShopType)wrap.shopID;
        _closeTime = wrap.closeTime;
        _goods.Clear();
        foreach (CommodityWrap goodWrap in wrap.goods)
        {
            CommodityProp good = new CommodityProp();
            good.Parse(goodWrap);
            _goods.Add(good);
        }
    }
    #endregion
}
