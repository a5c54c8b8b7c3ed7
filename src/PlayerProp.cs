using System;

/// <summary>
/// The logged-in player: currencies, exp, VIP and vigor. Level comes from the total exp over
/// LevelConfig, as HeroProp's does over HeroLevelConfig.
/// </summary>
class PlayerProp
{
    #region enum AwardType
    /// <summary>
    /// Award / currency ids shared with the server and PVEConfig.bonusIDs (1 = exp, 3 = coin).
    /// </summary>
    public enum AwardType
    {
        EXP = 1,
        HERO_EXP = 2,
        COIN = 3,
        GOLD = 4,
        PVP_SCORE = 5,
        CAMP_SCORE = 6,
    }
    #endregion
    #region fields
    private int _vigor;
    private long _vigorTime;    // UTC ms the stored vigor was counted at
    #endregion
    #region properties
    public string Name { get; set; }
    public string Icon { get; set; }
    public int ExpTotal { get; set; }
    public int VIP { get; set; }
    public int Coin { get; set; }
    public int Gold { get; set; }
    public int DailyVigor { get; set; }     // vigor buys today
    public int DailyCoin { get; set; }      // coin buys today
    public int PVPScore { get; set; }
    public int CampScore { get; set; }

    public int Level { get { return CalcLevel(ExpTotal); } }
    public LevelConfig LevelConf { get { return LevelConfig.dic[Level]; } }
    public VIPConfig VIPConf { get { return VIPConfig.dic[VIP]; } }
    public int HeroMaxLv { get { return LevelConf.maxHeroLv; } }
    public int MaxVigor { get { return LevelConf.maxVigor; } }

    /// <summary>
    /// Below the maximum one point comes back every SysTimeConfig vigorTime seconds; bought vigor may
    /// stay above it.
    /// </summary>
    public int Vigor
    {
        get
        {
            if (_vigor >= MaxVigor)
            {
                return _vigor;
            }
            return (int)Math.Min(MaxVigor, _vigor + VigorSecPassed / SysTimeConfig.arr[0].vigorTime);
        }
    }

    /// <summary>
    /// Seconds until the next vigor point, 0 when full.
    /// </summary>
    public int RemainVigorSec
    {
        get
        {
            if (Vigor >= MaxVigor)
            {
                return 0;
            }
            int vigorTime = SysTimeConfig.arr[0].vigorTime;
            return vigorTime - (int)(VigorSecPassed % vigorTime);
        }
    }

    private long VigorSecPassed
    {
        get { return Math.Max(0, (App.Clock.LocalUTCMillis - _vigorTime) / 1000); }
    }
    #endregion
    #region method
    public void ParseWrap(PlayerWrap wrap)
    {
        Name = wrap.name;
        Icon = wrap.icon;
        ExpTotal = wrap.exp;
        VIP = wrap.vip;
        Coin = wrap.coin;
        Gold = wrap.gold;
        _vigor = wrap.vigor;
        _vigorTime = wrap.vigorTime;
        DailyVigor = wrap.dailyVigor;
        DailyCoin = wrap.dailyCoin;
        PVPScore = wrap.pvpScore;
        CampScore = wrap.campScore;
    }

    public static int CalcLevel(int totalExp)
    {
        int curLv = 1;
        for (int i = 0; i < LevelConfig.arr.Count; i++)
        {
            if (totalExp < LevelConfig.arr[i].expRequire)
            {
                break;
            }
            curLv = LevelConfig.arr[i].id;
        }
        return curLv;
    }

    public static int CalcCurExp(int totalExp)
    {
        return totalExp - LevelConfig.dic[CalcLevel(totalExp)].expRequire;
    }

    public static float CalcExpRate(int totalExp)
    {
        int curLevel = CalcLevel(totalExp);
        if (curLevel == LevelConfig.arr.Count)
        {
            return 1;
        }
        LevelConfig curConf = LevelConfig.dic[curLevel];
        LevelConfig nextConf = LevelConfig.dic[curLevel + 1];
        return (float)(totalExp - curConf.expRequire) / (float)(nextConf.expRequire - curConf.expRequire);
    }

    /// <summary>
    /// Exp still needed for the next level; -1 at the top level.
    /// </summary>
    public static int CalcExpToLvUP(int totalExp)
    {
        int curLevel = CalcLevel(totalExp);
        if (curLevel == LevelConfig.arr.Count)
        {
            return -1;
        }
        return LevelConfig.dic[curLevel + 1].expRequire - totalExp;
    }

    /// <summary>
    /// Not enough coins: opens the make-coin screen (gold to coins) when that function is unlocked.
    /// </summary>
    public static void OnCoinLack()
    {
        if (HallFrame.CheckFuncLv(TextConfig.dic[3106].value))
        {
            HallFrame.ActiveFrame(new UIData(FrameID.MAKE_COIN_FRAME), false);
        }
    }

    /// <summary>
    /// Not enough gold: offers the recharge screen.
    /// </summary>
    public static void OnGoldLack()
    {
        MsgFrame.ActiveYesNo(TextConfig.dic[501].value, () =>
        {
            HallFrame.ActiveFrame(new RechargeData(false), false);
        }, null);
    }
    #endregion
}
