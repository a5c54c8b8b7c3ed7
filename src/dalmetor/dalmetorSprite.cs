using System;
using UnityEngine;

namespace dalmetor
{
	/// <summary>
	/// Still sprite entity over a tk2d sprite on the same object; Load calls back from its own
	/// update once the collection is there.
	/// </summary>
	public class dalmetorSprite : Entity
	{
		private tk2dSprite m_Sprite;
		private Action m_LoadedCallback;

		void Awake()
		{
			m_Sprite = GetComponent<tk2dSprite>();
		}

		public void Load(string collectName, string spriteName, Action callback)
		{
			ResManager.ReqSpriteCollection(collectName, (tk2dSpriteCollection coll) =>
			{
				if (!this)
				{
					return;
				}
				m_Sprite.Collection = coll.spriteCollection;
				m_Sprite.SetSprite(spriteName);
				m_LoadedCallback = callback;
			});
		}

		public void Destroy()
		{
			m_LoadedCallback = null;
			UnityEngine.Object.Destroy(gameObject);
		}

		void Update()
		{
			if (m_LoadedCallback != null)
			{
				Action callback = m_LoadedCallback;
				m_LoadedCallback = null;
				callback();
			}
		}
	}
}
