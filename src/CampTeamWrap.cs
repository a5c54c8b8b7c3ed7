/// <summary>
/// A camp team as the camp battle messages carry it: identity, cleared and bonus state, award lists
/// and heroes; arrays start empty.
/// </summary>
public class CampTeamWrap
{
    public int campID;
    public string icon;
    public string name;
    public bool cleared;
    public bool bonusGotten;
    public int[] awardIDs = new int[0];
    public int[] awardCounts = new int[0];
    public int[] itemIDs = new int[0];
    public int[] itemCounts = new int[0];
    public int[] awardHeroIDs = new int[0];
    public HeroWrap[] heros = new HeroWrap[0];
}
