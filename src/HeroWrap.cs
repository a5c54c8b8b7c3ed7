/// <summary>
/// One hero; the equip and skill arrays are parallel pairs.
/// </summary>
public class HeroWrap
{
    public long uid;
    public int hero_id;
    public int hero_exp;
    public int grade;
    public int star;
    public int[] equipIDs = new int[0];
    public int[] equipExps = new int[0];
    public int[] skillIDs = new int[0];
    public int[] skillLvs = new int[0];
    public double campHP;   // rates 0..1
    public double campEP;
}
