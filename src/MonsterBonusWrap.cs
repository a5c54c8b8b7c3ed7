/// <summary>
/// Items one monster drops: waveIdx counts from 1, monsterIdx from 0 in PVEConfig order.
/// </summary>
public class MonsterBonusWrap
{
    public int waveIdx;
    public int monsterIdx;
    public int[] itemIDs = new int[0];
    public int[] itemCounts = new int[0];
}
