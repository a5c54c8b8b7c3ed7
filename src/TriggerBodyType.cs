using UnityEngine;

/// <summary>
/// 触发体类型
/// </summary>
public enum TriggerBodyType
{
	/// <summary>
	/// Values are implicit from zero, with Circle as the default.
	/// </summary>
	Circle = 0,					//圆形
	LineX,						//线型
}
