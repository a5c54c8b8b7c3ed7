/*
 * Numbers the 2D libraries: TK2D 0, Native2D 1, SmoothMove2D 2.
 */
namespace dalmetor
{
	public enum LibraryType
	{
		TK2D = 0,
		Native2D = 1,
		SmoothMove2D = 2,
	}
}
