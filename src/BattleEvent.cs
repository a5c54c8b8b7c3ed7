using UnityEngine;

/// <summary>
/// Battle flow runs through these states; values are implicit, so order matters if they are stored
/// as numbers.
/// </summary>
public enum StateBattle
{
	Fighting = 0,		//战斗中
	OneWaveWin,			//单波战斗胜利
	MoveToNextWave,		//移动到下一波
	Win,				//战斗胜利
	Loss,				//战斗输了
}

public enum SceneID
{
	UNKNOWN = 0,

	/// <summary>
	/// 登录
	/// </summary>
	NORMAL = 1,
}
