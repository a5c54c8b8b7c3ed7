/*
 * An event whose only data is the wave number given to its constructor.
 */
namespace tutorial
{
	public class WaveStart : EventBase
	{
		private int _wave;

		public WaveStart(int wave)
			: base(EventType.WaveStart)
		{
			_wave = wave;
		}

		public int Wave
		{
			get { return _wave; }
		}
	}
}
