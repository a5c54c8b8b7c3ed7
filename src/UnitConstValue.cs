/// <summary>
/// 战斗常量
/// </summary>
public class UnitConstValue
{
	/// <summary>
	/// Resurge..TriggerShoot are the ImpSkillConfig.skillTypeId values of Factory.CreateImpSkill;
	/// Advanced and Resurge are also compared with SkillConfig.skillType.
	/// </summary>
	public enum SkillType
	{
		Advanced = 2,			//技能书技能
		Resurge = 3,
		Shoot = 4,
		TriggerResurge = 5,
		TriggerShoot = 6,
	}

	/// <summary>
	/// Same values as SkillPropType.
	/// </summary>
	public enum SkillPropType
	{
		Phy = 1,
		Mag = 2,
	}

	/// <summary>
	/// FightConstParam ids.
	/// </summary>
	public enum FightConstType
	{
		GPMA_VAM_constant = 10,	//吸血常数
		Rurray = 11,			//buff命中等级差常数
	}
}
