internal class ShopFrame : BaseFrame
{
    public ShopFrame() : base(FrameID.SHOP_FRAME, "ShopFrame")
    {
    }

    public ShopData UIData
    {
        get { return GetUIData() as ShopData; }
    }
}
