/// <summary>
/// One shop: shopID is a ShopProp.ShopType, closeTime UTC ms (0 = always open).
/// </summary>
public class ShopWrap
{
    public int shopID;
    public long closeTime;
    public CommodityWrap[] goods = new CommodityWrap[0];
}
