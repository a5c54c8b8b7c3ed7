/// <summary>
/// 攻击目标阵营 (TargetSelectorConfig.attackTargetType)
/// </summary>
public enum AttackTargetType
{
	OppositeSide = 1,		//敌方
	Own,					//自己
	OwnSide,				//己方
	All,					//全体
}
