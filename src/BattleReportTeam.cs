/// <summary>
/// One side of a recorded battle, as its heroes' wire data.
/// </summary>
public class BattleReportTeam
{
    public HeroWrap[] heros = new HeroWrap[0];
}
