using UnityEngine;
using System;

namespace dalmetor
{
	/// <summary>
	///动画类，在pk2d.Ipk2dSprite接口的基础上 
	/// </summary>
	public interface Ipk2dAnimator : Ipk2dSprite
	{
		/// <param name="animName">动画名</param>
		void PlayAnimation(string animName);
		/// <summary>
		/// Handler registration and removal work in pairs; a handler left registered keeps
		/// receiving clip events and completions.
		/// </summary>
		void PlayAnimation(string animName, bool isLoop);
		/// <summary>
		/// Event handlers receive the clip name and the event info string, matching
		/// ITk2dAniCallback.AnimationEventTriggered.
		/// </summary>
		void RegisterEventTriggerHandler(Action<string,string> handler);
		void UnRegisterEventTriggerHandler(Action<string,string> handler);
		void RegisterCompleteHandler(Action<string> handler);
		void UnRegisterCompleteHandler(Action<string> handler);
		/// <summary>
		/// Lets callers check for a missing or empty clip before playing it.
		/// </summary>
		bool IsAnimationNullOrEmpty(string animName);

		/// <summary>
		/// 设置速率
		/// </summary>
		/// <param name="speed">Speed.</param>
		void SetSpeed(float speed);

		/// <summary>
		/// 判断该动作是否是暂停
		/// </summary>
		/// <returns><c>true</c>, if pause was ised, <c>false</c> otherwise.</returns>
		bool IsPause();

		/// <summary>
		/// 返回此动作是否正在播放
		/// </summary>
		/// <returns><c>true</c>, if playing was ised, <c>false</c> otherwise.</returns>
		/// <param name="name">动作名称.</param>
		bool IsPlaying(string name);
		/// <summary>
		/// 是否自动播放动作
		/// </summary>
		/// <param name="automatically">动作名称应与播放设置相匹配.</param>
		void PlayAutomatically(bool automatically);
		
		/// <summary>
		/// 播放动作片段
		/// </summary>
		/// <param name="name">动作名称.</param>
		void Play(string name);
		/// <summary>
		/// The Play overloads add, in turn, a wrap mode, a completion callback, an event callback
		/// and a forced switch.
		/// </summary>
		void Play(string name, dalmetorAnimator.WrapMode mode);
		/// <summary>
		///  播放动作片段
		/// </summary>
		/// <param name="name">动作名称.</param>
		/// <param name="mode">是否循环动作.</param>
		/// <param name="aniCompleted">停止播放动作的回调</param>
		void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted);
		
		/// <summary>
		/// 播放动作片段, 并且动作要发起一些动作事件
		/// </summary>
		/// <param name="name">动作名称.</param>
		/// <param name="mode">是否循环动作.</param>
		/// <param name="aniCompleted">停止播放动作的回调.</param>
		/// <param name="aniEventTriggered">播放动作时发出的事件</param>
		void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string,string> aniEventTriggered);

		/// <summary>
		/// forceSwitch asks for the clip to switch even when conditions would otherwise keep the
		/// current one.
		/// </summary>
		void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string,string> aniEventTriggered, bool forceSwitch);
		
		/// <summary>
		///  从特定的动作片段起播放动作
		/// </summary>
		/// <param name="name">动作名称.</param>
		/// <param name="frame">动作帧</param>
		/// <param name="mode">是否循环动作.</param>
		/// <param name="aniCompleted">停止播放动作的回调</param>
		void PlayFromFrame(string name, int frame, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string,string> aniEventTriggered);
		
		/// <summary>
		/// Pause and Resume stop and continue playback; IsPause reports the paused state.
		/// </summary>
		void Pause();
		void Resume();

		/// <summary>
		/// This overload loads a whole collection, unlike the base Load, which also takes a sprite
		/// name; callback runs once loading is done.
		/// </summary>
		void Load(string collectName, Action callback);

		bool ContainsClip(string clipName);

		/// <summary>
		/// The object should not be used after Destroy.
		/// </summary>
		void Destroy();
	}
}
