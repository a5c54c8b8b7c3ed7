/// <summary>
/// What a unit walks for: the enemies of its wave, or off to the next wave.
/// </summary>
public enum UnitMoveState
{
	EnterBattle = 0,		//进入战斗
	MoveToNextWave,			//移动到下一波
}
