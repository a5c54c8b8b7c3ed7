// Stand-in for NGUI (headless): atlas (named sprite rectangles) and font assets
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();

	/// <summary>The atlas entry with that name, or null.</summary>
	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList)
			if (s.name == name) return s;
		return null;
	}
}

public class UIFont : MonoBehaviour { }
