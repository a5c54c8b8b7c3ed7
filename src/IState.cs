using UnityEngine;

/// <summary>
/// Game state contract; the Update, FixedUpdate, LateUpdate and OnGUI members mirror Unity's
/// per-frame callbacks.
/// </summary>
interface IState
{
	/// <summary>
	/// 初始化时进入该状态
	/// </summary>
	void Enter();

	/// <summary>
	/// 离开当前状态
	/// </summary>
	void Exit();

	/// <summary>
	/// 状态实时更新
	/// </summary>
	void Update();

	void FixedUpdate();

	void LateUpdate();

	void OnGUI();

	/// <summary>
	/// Network connect and disconnect notices are routed to the current state.
	/// </summary>
	void OnConnected();

	void OnDisConnected();
}
