/// <summary>
/// 公共常量
/// </summary>
public class PublickConst
{
	/// <summary>
	/// Same values as SkillPropType.
	/// </summary>
	public enum SkillPropType
	{
		PhysicAttack = 1,		//物理
		MagicAttack = 2,		//魔法
	}
}
