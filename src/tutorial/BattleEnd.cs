/*
 * An EventBase that carries only its BattleEnd type and no other data.
 */
namespace tutorial
{
	public class BattleEnd : EventBase
	{
		public BattleEnd()
			: base(EventType.BattleEnd)
		{
		}
	}
}
