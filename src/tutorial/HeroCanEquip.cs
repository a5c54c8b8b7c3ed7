namespace tutorial
{
	/// <summary>
	/// Sent by the hall with the button a tutorial step would point at.
	/// </summary>
	public class HeroCanEquip : EventBase
	{
		private UIEventListener _button;

		public HeroCanEquip(UIEventListener button)
			: base(EventType.HeroCanEquip)
		{
			_button = button;
		}

		public UIEventListener Button
		{
			get { return _button; }
		}
	}
}
