using System.Collections.Generic;

/// <summary>
/// What the server has told about the logged-in player: account, player, heroes, items, shops and
/// stage groups. The RPC handlers fill it; Clear() drops the player's part on logout.
/// </summary>
class PropMgr
{
    #region fields
    private AccountProp _account = new AccountProp();
    private PlayerProp _player = new PlayerProp();
    private List<HeroProp> _heros = new List<HeroProp>();
    private Dictionary<int, ItemProp> _items = new Dictionary<int, ItemProp>();
    private Dictionary<ShopProp.ShopType, ShopProp> _shops = new Dictionary<ShopProp.ShopType, ShopProp>();
    private Dictionary<int, PVEGroupProp> _pveGroups = new Dictionary<int, PVEGroupProp>();
    private List<CampTeamProp> _campTeams = new List<CampTeamProp>();
    private Queue<HeroProp> _newHeros = new Queue<HeroProp>();
    private Dictionary<int, int> _itemMixTargetDic;
    #endregion
    #region properties
    public AccountProp Account
    {
        get { return _account; }
    }
    public PlayerProp Player
    {
        get { return _player; }
    }
    public List<HeroProp> Heros
    {
        get { return _heros; }
    }
    /// <summary>
    /// The expedition's camps in the server's order.
    /// </summary>
    public List<CampTeamProp> CampTeams
    {
        get { return _campTeams; }
    }
    /// <summary>
    /// Fragment item id → the item it combines into, built once from ItemConfig (mixRequreIDs[0] of the target).
    /// </summary>
    public Dictionary<int, int> ItemMixTargetDic
    {
        get
        {
            if (_itemMixTargetDic == null)
            {
                _itemMixTargetDic = new Dictionary<int, int>();
                foreach (ItemConfig conf in ItemConfig.dic.Values)
                {
                    if (conf.mixRequreIDs.Length > 0)
                    {
                        _itemMixTargetDic[conf.mixRequreIDs[0]] = conf.id;
                    }
                }
            }
            return _itemMixTargetDic;
        }
    }
    #endregion
    #region hero
    public HeroProp GetHeroByUID(long uid)
    {
        foreach (HeroProp hero in _heros)
        {
            if (hero.UID == uid)
            {
                return hero;
            }
        }
        return null;
    }

    public HeroProp GetHeroByID(int heroID)
    {
        foreach (HeroProp hero in _heros)
        {
            if (hero.ID == heroID)
            {
                return hero;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the hero, or refreshes the one with the same uid.
    /// </summary>
    public HeroProp ParseHero(HeroWrap wrap)
    {
        HeroProp hero = GetHeroByUID(wrap.uid);
        if (hero == null)
        {
            hero = new HeroProp();
            _heros.Add(hero);
        }
        hero.ParseWrap(wrap);
        return hero;
    }

    /// <summary>
    /// Queues a hero got (first battle, call) for ShowAddNewHero.
    /// </summary>
    public void PushAddNewHero(HeroProp hero)
    {
        if (hero != null)
        {
            _newHeros.Enqueue(hero);
        }
    }

    /// <summary>
    /// Shows the queued new heroes one after another, each after the previous one is dismissed.
    /// </summary>
    public void ShowAddNewHero()
    {
        if (_newHeros.Count > 0)
        {
            MsgFrame.ActiveOK("获得英雄：" + _newHeros.Dequeue().Name, ShowAddNewHero);
        }
    }

    /// <summary>
    /// True when a hero not yet owned has enough of its unlock item to be called.
    /// </summary>
    public bool HasHeroCanCall()
    {
        foreach (HeroConfig conf in HeroConfig.arr)
        {
            if (conf.unlockItemCount <= 0 || GetHeroByID(conf.id) != null)
            {
                continue;
            }
            ItemProp item = GetItemByID(conf.unlockItemID);
            if (item != null && item.Count >= conf.unlockItemCount)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region item
    public ItemProp GetItemByID(int itemID)
    {
        return _items.ContainsKey(itemID) ? _items[itemID] : null;
    }

    /// <summary>
    /// Sets the owned count. The same ItemProp keeps being updated (frames hold it); at 0 it is no longer owned.
    /// </summary>
    public void SetItemCount(int itemID, int count)
    {
        ItemProp item = GetItemByID(itemID);
        if (item == null)
        {
            if (count <= 0)
            {
                return;
            }
            item = new ItemProp(itemID, count);
            _items.Add(itemID, item);
        }
        item.Count = count;
        if (count <= 0)
        {
            _items.Remove(itemID);
        }
    }
    #endregion
    #region shop & pve group
    public ShopProp GetShop(ShopProp.ShopType shopType)
    {
        return _shops.ContainsKey(shopType) ? _shops[shopType] : null;
    }

    public void ParseShop(ShopWrap wrap)
    {
        ShopProp shop = GetShop((ShopProp.ShopType)wrap.shopID);
        if (shop == null)
        {
            shop = new ShopProp();
        }
        shop.ParseWrap(wrap);
        _shops[shop.Type] = shop;
    }

    public bool IsShopOpened(ShopProp.ShopType shopType)
    {
        ShopProp shop = GetShop(shopType);
        return shop != null && shop.IsOpened;
    }

    /// <summary>
    /// Every configured group has a record; one the server has not reported yet has no tries used.
    /// </summary>
    public PVEGroupProp GetPVEGroupByID(int groupID)
    {
        if (!_pveGroups.ContainsKey(groupID))
        {
            if (!PVEGroupConfig.dic.ContainsKey(groupID))
            {
                return null;
            }
            _pveGroups.Add(groupID, new PVEGroupProp(groupID));
        }
        return _pveGroups[groupID];
    }

    public void ParsePVEGroup(PVEGroupWrap wrap)
    {
        PVEGroupProp group = GetPVEGroupByID(wrap.groupID);
        if (group != null)
        {
            group.ParseWrap(wrap);
        }
    }
    #endregion
    #region camp
    public CampTeamProp GetCampTeamByID(int campID)
    {
        return _campTeams.Find(camp => camp.ID == campID);
    }

    /// <summary>
    /// Adds the camp, or refreshes the one with the same id.
    /// </summary>
    public void ParseCampTeam(CampTeamWrap wrap)
    {
        CampTeamProp camp = GetCampTeamByID(wrap.campID);
        if (camp == null)
        {
            camp = new CampTeamProp();
            _campTeams.Add(camp);
        }
        camp.ParseWrap(wrap);
    }
    #endregion

    public void Clear()
    {
        _player = new PlayerProp();
        _heros.Clear();
        _items.Clear();
        _shops.Clear();
        _pveGroups.Clear();
        _campTeams.Clear();
        _newHeros.Clear();
    }
}
