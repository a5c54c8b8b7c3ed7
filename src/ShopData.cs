/// <summary>
/// Carries which shop the shop screen shows; Clone makes a new copy with the same type.
/// </summary>
class ShopData : UIData
{
    public ShopProp.ShopType ShopType { get; private set; }

    public ShopData(ShopProp.ShopType shopType)
        : base(FrameID.SHOP_FRAME)
    {
        ShopType = shopType;
    }

    public override UIData Clone()
    {
        return new ShopData(ShopType);
    }
}
