/// <summary>
/// One shop good: counts of item_id for price in award_type (PlayerProp.AwardType).
/// </summary>
public class CommodityWrap
{
    public long uid;
    public int item_id;
    public int award_type;
    public int counts;
    public int price;
}
