using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Preloads the robot figures and skill effects of the first (demo) battle, DemoBattleConfig row 1,
/// which a new account plays before reaching the hall.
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
        int[] left = GetHeroIDs(conf.leftRobotTeam);
        int[] right = GetHeroIDs(conf.RightRobotTeam);
        PreLoaderMgr.LoadUnit(left, UnitPropType.Hero, null);
        PreLoaderMgr.LoadUnit(right, UnitPropType.Enemy, null);

        List<UnitProp> units = new List<UnitProp>();
        foreach (int heroID in left.Concat(right))
        {
            units.Add(new HeroProp(heroID));
        }
        PreLoaderMgr.LoadEffect(units, 0.01f, 100);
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
