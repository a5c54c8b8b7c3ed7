/// <summary>
/// A skill cast: timestamp is ms of battle time, skillID a SkillConfig id of the unit uid.
/// </summary>
public class BattleReportSkill
{
    public long timestamp;
    public long uid;
    public int skillID;
    public long[] targetUIDs = new long[0];
}
