using UnityEngine;

/// <summary>
/// 目标选择优先级
/// </summary>
public enum TargetSelectPriorit
{
	/// <summary>
	/// Numbering starts at 1, so a zero value from config matches no priority.
	/// </summary>
	Nearest = 1,			//最近
	Random,					//任意
	Farthest,				//最远
	HpPersecondLow,			//每秒HP低
	HpPersecondHeight,		//每秒HP高
	Pos,					//指定坐标
}
