using UnityEngine;

/// <summary>
/// 单位属性类型
/// </summary>
public enum UnitPropType
{
	/// <summary>
	/// Numbering starts at 1, so a default zero value matches no member.
	/// </summary>
	Hero = 1,
	Enemy = 2,
}

/// <summary>
/// 单位类型
/// </summary>
public enum UnitType
{
	/// <summary>
	/// Values are implicit from zero; reordering changes the stored numbers.
	/// </summary>
	Hero,
	Monster,
	Call,
}

/// <summary>
/// 单位左右
/// </summary>
public enum UnitLeftOrRight
{
	Left = 0,
	Right,
}

/// <summary>
/// 单位生存状态
/// </summary>
public enum UnitLifeState
{
	//存活的
	Living = 0,
	//边缘死亡
	EdgeDead,
	//死亡
	Dead,
}
