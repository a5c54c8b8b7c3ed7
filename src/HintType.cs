/// <summary>
/// Kinds of red-dot hints GameHintManager keeps.
/// </summary>
public enum HintType
{
    CanEquip,
    CanUpgradeUp,
    CanStarUp,
    Activity,
    FinishMission,
    FreeGacha,
    UnReadMail,
    DailySign,
}
