/// <summary>
/// 回放技能效果状态 (PlayBackSkillEffect.effectState); 0 = none
/// </summary>
public enum SkillEffectState
{
	Poison = 1,				//中毒
	Burn,					//灼烧
	Ice,					//冰冻
	CriticalStrike,			//暴击
}
