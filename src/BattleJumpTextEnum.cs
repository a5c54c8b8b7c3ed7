/// <summary>
/// 战斗跳字 (BattleJumpTextConfig ids; 1 kill, 6 burn, 7 ice, 9 dodge are used by number)
/// </summary>
public enum BattleJumpTextEnum
{
	MAG_AVOID = 2,
	PHY_AVOID = 3,
	INVINCILBE = 4,
	SLOW_DOWN = 5,
}
