using UnityEngine;

/// <summary>
/// Numeric values are explicit and may be stored or compared, so existing members must keep their
/// numbers.
/// </summary>
public enum StateID
{
	UNKNOWN = 0,

	/// <summary>
	/// 游戏升级状态
	/// </summary>
	UPGRADE_STATIE = 1,

	/// <summary>
	/// 游戏核心初始化状态
	/// </summary>
	BOOT_STATE = 2,

	/// <summary>
	/// 登录状态
	/// </summary>
	LOGIN_STATE = 3,

	/// <summary>
	/// 大厅状态
	/// </summary>
	HALL_STATE = 4,
	
	/// <summary>
	/// 战斗状态
	/// </summary>
	BATTLE_STATE = 5,

	/// <summary>
	/// 战斗预加载状态
	/// </summary>
	BATTLE_PRE_LOAD_STATE = 6,
}
