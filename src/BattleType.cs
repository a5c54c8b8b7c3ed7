/// <summary>
/// The kinds of battle: PVE, PVP, PVP replay, camp and demo.
/// </summary>
public enum BattleType
{
    PVE,
    PVP,
    PVP_REPLAY,
    CAMP,
    DemoBattle,
}
