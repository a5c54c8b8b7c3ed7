namespace tutorial
{
	/// <summary>
	/// One lazily made instance per type, reached through Get().
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T s_instance;

		public static T Get()
		{
			if (s_instance == null)
			{
				s_instance = new T();
			}
			return s_instance;
		}
	}
}
