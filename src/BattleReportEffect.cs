/// <summary>
/// HP/EP of a unit (and of its source) after a hit or buff; srcBuffID 0 = not from a buff.
/// </summary>
public class BattleReportEffect
{
    public long timestamp;
    public long uid;
    public long srcUID;
    public double curHP;
    public double curEP;
    public double srcCurHP;
    public double srcCurEP;
    public int srcSkillImplID;
    public int effectState;
    public int srcBuffID;
    public int[] buffIDs = new int[0];
}
