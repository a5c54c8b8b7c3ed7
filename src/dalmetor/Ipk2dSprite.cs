using System;
using UnityEngine;

namespace dalmetor
{
	/// <summary>
	///动画类，在pk2d.base接口的基础上 
	/// </summary>
	public interface Ipk2dSprite
	{
		/// <summary>
		///设置动画帧，根据ID 
		/// </summary>
		/// <param name="spriteId">Sprite identifier.</param>
		void SetSprite(int spriteId);

		/// <summary>
		///设置动画帧，根据名称 
		/// </summary>
		/// <param name="spriteName">Sprite name.</param>
		void SetSprite(string spriteName);

		/// <summary>
		///读取动画集 
		/// </summary>
		void Load(string collectName, string spriteName, Action callback);
	}
}
