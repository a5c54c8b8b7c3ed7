using UnityEngine;

/// <summary>
/// 轨道目标类型
/// </summary>
public enum TrajectoryTargetType
{
	/// <summary>
	/// Numbering starts at 1, so zero selects no trajectory mode.
	/// </summary>
	LockTarget = 1,						//指定目标
	FireTargetPos,						//发射者目标
	Direction,							//方向
}

/// <summary>
/// 指定目标类型
/// </summary>
public enum UseTargetPos
{
	X = 1,			//表示X轴
	Y,				//表示Y轴
	XY,				//表示XY双轴
}
