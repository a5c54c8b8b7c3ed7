using UnityEngine;

namespace dalmetor
{
	/// <summary>
	/// Cache of the SmoothMoves backend, which this build has not: every figure is drawn by tk2d,
	/// so there is nothing to release.
	/// </summary>
	public class sm2dResManager
	{
		public static void ReleaseAllResource()
		{
		}

		public static void ReleaseAniRes(GameObject obj)
		{
		}
	}
}
