namespace tutorial
{
	/// <summary>
	/// A plain event carrying one number (HallFrame sends its frame id when the unlock popup is closed).
	/// </summary>
	public class EventDefault : EventBase
	{
		private int _param;

		public EventDefault(int param)
			: base(EventType.Default)
		{
			_param = param;
		}

		public int Param
		{
			get { return _param; }
		}
	}
}
