/// <summary>
/// A recorded PVP battle: the teams, then every skill cast and effect by battle time.
/// </summary>
public class BattleReport
{
    public BattleReportInfo info;
    public BattleReportSkill[] reportSkills = new BattleReportSkill[0];
    public BattleReportEffect[] reportEffect = new BattleReportEffect[0];
}
