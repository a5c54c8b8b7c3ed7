/// <summary>
/// Result of a recorded battle: both teams, and whether the left side won.
/// </summary>
public class BattleReportInfo
{
    public bool isLeftWin;
    public BattleReportTeam leftTeam;
    public BattleReportTeam rightTeam;
}
