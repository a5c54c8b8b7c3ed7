/// <summary>
/// Drops of a PVE battle, decided by the server when the battle starts.
/// </summary>
public class BattleBonusWrap
{
    public MonsterBonusWrap[] monsterBonus = new MonsterBonusWrap[0];
}
