public enum BattleType
{
    PVE,
    PVP,
    PVP_REPLAY,
    PVP_ENTIRETY,
    CAMP,
    DemoBattle,
    STAGE,
}
