/// <summary>
/// Buff状态类型 (BuffStateFuncConfig.buffStateType)
/// </summary>
public enum BuffStateType
{
	MagAvoid = 1,			//魔法免疫
	PhyAvoid,				//物理免疫
	Invincible,				//无敌
	SlowDown,				//减速
}
