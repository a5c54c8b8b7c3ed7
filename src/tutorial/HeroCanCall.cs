namespace tutorial
{
	/// <summary>
	/// Sent by the hall with the button a tutorial step would point at.
	/// </summary>
	public class HeroCanCall : EventBase
	{
		private UIEventListener _button;

		public HeroCanCall(UIEventListener button)
			: base(EventType.HeroCanCall)
		{
			_button = button;
		}

		public UIEventListener Button
		{
			get { return _button; }
		}
	}
}
