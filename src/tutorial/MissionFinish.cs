namespace tutorial
{
	/// <summary>
	/// Sent by the hall with the button a tutorial step would point at.
	/// </summary>
	public class MissionFinish : EventBase
	{
		private UIEventListener _button;

		public MissionFinish(UIEventListener button)
			: base(EventType.MissionFinish)
		{
			_button = button;
		}

		public UIEventListener Button
		{
			get { return _button; }
		}
	}
}
