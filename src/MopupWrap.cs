/// <summary>
/// Result of one swept battle; bonusTypes are PlayerProp.AwardType values.
/// </summary>
public class MopupWrap
{
    public int[] bonusTypes = new int[0];
    public int[] bonusCounts = new int[0];
    public int[] itemIDs = new int[0];
    public int[] itemCounts = new int[0];
    public int[] extraItemIDs = new int[0];
    public int[] extraItemCounts = new int[0];
}
