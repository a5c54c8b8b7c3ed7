/*
 * An EventBase that carries only its BattleStart type and no other data.
 */
namespace tutorial
{
	public class BattleStart : EventBase
	{
		public BattleStart()
			: base(EventType.BattleStart)
		{
		}
	}
}
