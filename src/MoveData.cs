using UnityEngine;

/// <summary>
/// Movement modes of a battle unit; values are implicit, so new members belong at the end.
/// </summary>
public enum MoveState
{
	Normal = 0,					//正常状态
	MoveToTarget,				//普通攻击移动
	QucikShortStep,				//闪现移动
	MoveToNextWave,				//自动移动
}

public enum QSSForward //闪现方向
{
	Up = 0,
	Down,
}
