/// <summary>
/// 代理相关的定义
/// </summary>
class DelegateDef
{
	/// <summary>
	/// Signature for a tk2d frame event, given the animator, the clip playing and the frame index.
	/// </summary>
	public delegate void AnimationEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame);
	
	/// <summary>
	/// Signature for a tk2d clip finishing, given the animator and the completed clip.
	/// </summary>
	public delegate void AnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip);
}
