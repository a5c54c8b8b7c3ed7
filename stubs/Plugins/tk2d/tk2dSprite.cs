// Stand-in for 2D Toolkit (headless): sprite, sprite collection and its data (art is blank: sprites are names)
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	private tk2dSpriteCollectionData m_Collection;
	private int m_SpriteId = -1;

	public tk2dSpriteCollectionData Collection
	{
		get { return m_Collection; }
		set { m_Collection = value; }
	}

	public void SetSprite(int newSpriteId)
	{
		m_SpriteId = newSpriteId;
	}

	public bool SetSprite(string spriteName)
	{
		int id = m_Collection != null ? m_Collection.GetSpriteIdByName(spriteName) : -1;
		if (id < 0)
		{
			Debug.LogError("tk2dSprite: sprite " + spriteName + " not found on " + gameObject.name);
			return false;
		}
		m_SpriteId = id;
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		m_Collection = newCollection;
		m_SpriteId = newSpriteId;
	}
}

/// <summary>The runtime data of a sprite collection: its sprite names, indexed by sprite id.</summary>
public class tk2dSpriteCollectionData
{
	public string name;
	public List<string> spriteNames = new List<string>();

	public tk2dSpriteCollectionData(string name)
	{
		this.name = name;
	}

	public int GetSpriteIdByName(string spriteName)
	{
		return spriteNames.IndexOf(spriteName);
	}

	public int AddSprite(string spriteName)
	{
		spriteNames.Add(spriteName);
		return spriteNames.Count - 1;
	}
}

/// <summary>
/// A sprite collection bundle's component. Its view line lists the sprites, e.g.
/// <c>fx1 : tk2dSpriteCollection sprites=hit_0,hit_1</c>.
/// </summary>
public class tk2dSpriteCollection : MonoBehaviour
{
	public string sprites = string.Empty;
	private tk2dSpriteCollectionData m_Data;

	public tk2dSpriteCollectionData spriteCollection
	{
		get
		{
			if (m_Data == null)
			{
				m_Data = new tk2dSpriteCollectionData(gameObject.name);
				foreach (string s in sprites.Split(','))
				{
					if (s.Trim().Length > 0) m_Data.AddSprite(s.Trim());
				}
			}
			return m_Data;
		}
	}
}
