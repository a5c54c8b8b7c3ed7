using UnityEngine;

/// <summary>
/// 所有场景统一接口
/// </summary>
interface IScene
{
	/// <summary>
	/// Loaded and Progress let loading code poll a scene without knowing its concrete type.
	/// </summary>
	string Name { get; }
	float Progress { get; }
	bool Loaded { get; }
	
	/// <summary>
	/// 场景第一次调用时调用该方法
	/// </summary>
	void Init();
	/// <summary>
	/// 场景释放时调用
	/// </summary>
	void DeInit();
	/// <summary>
	/// 实时更新加载进度
	/// </summary>
	/// <param name="progress"></param>
	void UpdateProgress(float progress);
}
