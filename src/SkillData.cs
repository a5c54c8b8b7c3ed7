using UnityEngine;

/// <summary>
/// 技能类型
/// </summary>
public enum SkillType
{
	/// <summary>
	/// Values are implicit from zero; config data using these numbers depends on this order.
	/// </summary>
	ActiveSkill = 0,			//主动技能
	PassivitySkill,				//被动技能
	NormalSkill,				//普通技能
	NormalAttack,				//普通攻击
}

/// <summary>
/// 资源类型
/// </summary>
public enum SkillResType
{
	/// <summary>
	/// Explicit values starting at 1, so zero means no resource type.
	/// </summary>
	FxAni = 1,							//特效资源
	Tk2dAni = 2,						//Tk2D资源
	Tk2dColl = 3,						//Tk2D碰撞动画
}	

public enum SkillPropType
{
	/// <summary>
	/// Selects whether damage uses physical or magic attack.
	/// </summary>
	Physic = 1,							//物理，按照物攻算
	Magic = 2,							//魔法, 按照魔攻算
}

/// <summary>
/// Values are implicit from zero, with Normal as the default.
/// </summary>
public enum SkillTriggerCondtion
{
	Normal = 0,							//一般状态
	Dead,								//被攻击致死
	Born								//出生状态
}
