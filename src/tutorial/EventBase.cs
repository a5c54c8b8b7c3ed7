namespace tutorial
{
	/// <summary>
	/// Something that happened in the game which a tutorial step may wait for.
	/// </summary>
	public abstract class EventBase
	{
		private EventType _type;

		protected EventBase(EventType type)
		{
			_type = type;
		}

		public EventType Type
		{
			get { return _type; }
		}
	}
}
