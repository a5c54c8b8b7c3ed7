using System;
using UnityFramework.Resource;

/// <summary>
/// Requests the data tables and counts them, so the boot state can fill the loading bar and know
/// when all are in.
/// </summary>
public static class ConfFact
{
    public static int ReqCount { get; private set; }
    public static int LoadedCount { get; private set; }
    public static bool IsAllLoaded { get { return LoadedCount >= ReqCount && ReqCount > 0; } }

    /// <summary>
    /// name is a file of the conf folder, e.g. "HeroConfig.dk".
    /// </summary>
    public static void ReqConf(string name, Action<string> onLoaded)
    {
        ReqText(ResPathManager.GetResPath(ResPathManager.ConfPath, name), onLoaded);
    }

    /// <summary>
    /// Counted as one table: onLoaded calls OnConfLoaded when it has parsed the text.
    /// </summary>
    public static void ReqText(string url, Action<string> onLoaded)
    {
        ReqCount++;
        UFResource.ReqText(url, onLoaded);
    }

    public static void OnConfLoaded()
    {
        LoadedCount++;
    }

    public static void LoadAll()
    {
        ReqCount = 0;
        LoadedCount = 0;

        HeroConfig.Load();
        HeroGradeConfig.Load();
        HeroLevelConfig.Load();
        HeroStarConfig.Load();
        FigureUnitConfig.Load();
        GoldStoreConfig.Load();
        GoldFingerConfig.Load();
        GachaConfig.Load();
        ArenaRobotConfig.Load();
        BattleInitConfig.Load();
        BattleJumpTextConfig.Load();
        BattleSceneAtlasConfig.Load();
        BattleSceneConfig.Load();
        BeHitConfig.Load();
        BuffAttriFuncConfig.Load();
        BuffConfig.Load();
        BuffStateFuncConfig.Load();
        BulletConfig.Load();
        CampConfig.Load();
        DemoBattleConfig.Load();
        EquipConfig.Load();
        ImpSkillConfig.Load();
        ImpSkillTriggerCondtionConfig.Load();
        ItemConfig.Load();
        LevelConfig.Load();
        MonsterConfig.Load();
        PVEConfig.Load();
        PVEGroupConfig.Load();
        PlayerInitConfig.Load();
        PurchaseConfig.Load();
        ResAniConfig.Load();
        RobotConfig.Load();
        SkillConfig.Load();
        SysTimeConfig.Load();
        TargetSelectorConfig.Load();
        TextConfig.Load();
        TrajectoryConfig.Load();
        PropTypes.Load();
        FightConstParam.Load();
        VIPConfig.Load();
        TutorialItemConfig.Load();
        ServerConf.Load();
    }
}
