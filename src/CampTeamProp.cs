/*
 * Client copy of one camp team: its id, name, icon, clear and bonus flags, reward and item arrays,
 * and hero list, all filled by ParseWrap from a CampTeamWrap. Only BonusGotten can be changed from
 * outside. Conf looks up the matching CampConfig entry by id.
 */
using System.Collections.Generic;

internal class CampTeamProp
{
    #region fields
	private int _id;
	private string name = string.Empty;
	private string icon = string.Empty;
	private List<HeroProp> heros = new List<HeroProp>();
	private bool cleared;
	private bool bonusGotten;
	private int[] awardIDs;
	private int[] awardCounts;
	private int[] itemIDs;
	private int[] itemCounts;
	private int[] awardHeroIDs;
    #endregion
    #region properties
	public int ID
	{
		get { return _id; }
	}
	public string Name
	{
		get { return name; }
	}
	public string Icon
	{
		get { return icon; }
	}
	public List<HeroProp> Heros
	{
		get { return heros; }
	}
	public bool Cleared
	{
		get { return cleared; }
	}
	public bool BonusGotten
	{
		get { return bonusGotten; }
		set { bonusGotten = value; }
	}
    public int[] AwardIDs
    {
		get { return awardIDs; }
    }
    public int[] AwardCounts
    {
		get { return awardCounts; }
    }
    public int[] ItemIDs
    {
		get { return itemIDs; }
    }
    public int[] ItemCounts
    {
        get { return itemCounts; }
    }
    public int[] AwardHeroIDs
    {
        get { return awardHeroIDs; }
    }
    public CampConfig Conf
    {
		get
		{
			// Returns null when CampConfig.dic has no entry for this id.
			return CampConfig.dic.ContainsKey(_id) ? CampConfig.dic[_id] : null;
		}
    }
    #endregion
    #region method
	public void ParseWrap(CampTeamWrap wrap)
	{
		_id = wrap.campID;
		icon = wrap.icon;
		name = wrap.name;
		cleared = wrap.cleared;
		bonusGotten = wrap.bonusGotten;
		// The arrays are cloned, so later changes to the wrap's arrays do not reach this object.
		awardIDs = (int[])wrap.awardIDs.Clone();
		awardCounts = (int[])wrap.awardCounts.Clone();
		itemIDs = (int[])wrap.itemIDs.Clone();
		itemCounts = (int[])wrap.itemCounts.Clone();
		awardHeroIDs = (int[])wrap.awardHeroIDs.Clone();

		// Clearing first lets ParseWrap run again on the same object without duplicating heroes;
		// each HeroWrap becomes a fresh HeroProp.
		heros.Clear();
		foreach (HeroWrap childWrap in wrap.heros)
		{
			HeroProp heroProp = new HeroProp();
			heroProp.ParseWrap(childWrap);
			heros.Add(heroProp);
		}
	}
    #endregion
}
