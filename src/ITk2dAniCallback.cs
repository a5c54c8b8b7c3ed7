using UnityEngine;

/// <summary>
/// Receives tk2d clip completion and per-frame clip events, keyed by clip name.
/// </summary>
interface ITk2dAniCallback
{
	/// <summary>
	/// 各动作专有回调函数
	/// </summary>
	/// <param name="clipName">动作名称</param>
	void AnimationCompleted(string clipName);
	/// <summary>
	/// 动画动作回调
	/// 动作实时回调函数,常用于同步动作
	/// </summary>
	/// <param name="clipName">Clip name.</param>
	/// <param name="info">Info.</param>
	void AnimationEventTriggered(string clipName, string info);
}
