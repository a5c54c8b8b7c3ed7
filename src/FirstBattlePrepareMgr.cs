/// <summary>
/// Preloads the robot figures of the first (demo) battle, DemoBattleConfig row 1, which a new
/// account plays before reaching the hall.
/// </summary>
class FirstBattlePrepareMgr
{
    private const int DEMO_BATTLE_ID = 1;

    private bool _start;

    public bool IsStart()
    {
        return _start;
    }

    public void Start()
    {
        _start = true;
        DemoBattleConfig conf = DemoBattleConfig.dic[DEMO_BATTLE_ID];
        PreLoaderMgr.LoadUnit(GetHeroIDs(conf.leftRobotTeam), UnitPropType.Hero, null);
        PreLoaderMgr.LoadUnit(GetHeroIDs(conf.RightRobotTeam), UnitPropType.Enemy, null);
    }

    public bool IsAllLoaded()
    {
        return _start && PreLoaderMgr.aLoaded;
    }

    /// <summary>
    /// Figure loads count themselves down in PreLoaderMgr; nothing to drive per frame.
    /// </summary>
    public void Update()
    {
    }

    private static int[] GetHeroIDs(int robotTeam)
    {
        int[] robots = ArenaRobotConfig.dic[robotTeam].robots;
        int[] heroIDs = new int[robots.Length];
        for (int i = 0; i < robots.Length; i++)
        {
            heroIDs[i] = RobotConfig.dic[robots[i]].heroID;
        }
        return heroIDs;
    }
}
