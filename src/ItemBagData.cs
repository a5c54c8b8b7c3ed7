/// <summary>
/// Opens the item bag: the equipment page, or the flag items when IsFlag is true.
/// </summary>
class ItemBagData : UIData
{
    public bool IsFlag { get; private set; }

    public ItemBagData(bool isFlag)
        : base(FrameID.ITEM_BAG_FRAME)
    {
        IsFlag = isFlag;
    }

    public override UIData Clone()
    {
        return new ItemBagData(IsFlag);
    }
}
