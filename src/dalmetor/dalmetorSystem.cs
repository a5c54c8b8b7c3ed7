namespace dalmetor
{
	/// <summary>
	/// dalmetor settings, set up once at start.
	/// </summary>
	public class dalmetorSystem
	{
		/// <summary>
		/// Asks for pooled animation objects; the tk2d parts here are always made fresh.
		/// </summary>
		public static bool UseObjPool;

		public static void Init()
		{
			dalmetorFactory.Get();
		}
	}
}
