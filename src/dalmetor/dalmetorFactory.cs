using UnityEngine;

namespace dalmetor
{
	/// <summary>
	/// Makes the dalmetor entities: a GameObject named objName on the given layer, holding the tk2d
	/// parts and then T. Every library type is drawn by the tk2d parts.
	/// </summary>
	public class dalmetorFactory
	{
		private static dalmetorFactory m_Instance;

		public static dalmetorFactory Get()
		{
			if (m_Instance == null)
			{
				m_Instance = new dalmetorFactory();
			}
			return m_Instance;
		}

		public T CreateAnimator<T>(string objName, int layer, LibraryType libType) where T : dalmetorAnimator
		{
			GameObject obj = new GameObject(objName);
			obj.layer = layer;
			obj.AddComponent<tk2dSprite>();
			obj.AddComponent<tk2dSpriteAnimator>();
			return obj.AddComponent<T>();
		}

		public T CreateSprite<T>(string objName, int layer, LibraryType libType) where T : dalmetorSprite
		{
			GameObject obj = new GameObject(objName);
			obj.layer = layer;
			obj.AddComponent<tk2dSprite>();
			return obj.AddComponent<T>();
		}
	}
}
