namespace dalmetor
{
	/// <summary>
	/// Cache of the tk2d backend. dalmetor loads its libraries and collections through ResManager,
	/// which keeps and releases them, so nothing is held here.
	/// </summary>
	public class tk2dResManager
	{
		public static void ReleaseAllResource()
		{
		}
	}
}
