// Stand-in for NGUI (headless): widgets (base widget, label, sprite, texture); nothing is drawn, the values are kept
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>Snaps the position to whole pixels; subclasses also size the widget from its art.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
		Vector3 scale = transform.localScale;
		scale.z = 1f;
		transform.localScale = scale;
	}

	protected void SetPixelSize(float width, float height)
	{
		if (width <= 0f || height <= 0f) return;
		transform.localScale = new Vector3(Mathf.Round(width), Mathf.Round(height), 1f);
	}
}

public class UILabel : UIWidget
{
	public string text = "";

	/// <summary>Printed size in units of the font size: longest line in characters by the number of lines
	/// (colour codes such as [ff0000] and [-] are not printed).</summary>
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = StripCodes(text ?? "").Split('\n');
			int width = 0;
			foreach (string line in lines) width = Mathf.Max(width, line.Length);
			return new Vector2(width, lines.Length);
		}
	}

	public static string StripCodes(string s)
	{
		var sb = new System.Text.StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] == '[')
			{
				int end = s.IndexOf(']', i);
				if (end == i + 2 && s[i + 1] == '-') { i = end; continue; }
				if (end == i + 7 && IsHex(s.Substring(i + 1, 6))) { i = end; continue; }
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s)
	{
		foreach (char c in s)
			if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	public UIAtlas atlas;
	public string spriteName = "";
	public Type type = Type.Simple;

	float mFillAmount = 1f;
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>A simple sprite takes the pixel size of its atlas entry.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp != null && type != Type.Sliced && type != Type.Tiled)
			SetPixelSize(sp.outer.width, sp.outer.height);
	}
}

public class UISlicedSprite : UISprite
{
	public UISlicedSprite() { type = Type.Sliced; }
}

public class UITexture : UIWidget
{
	const string DefaultShader = "Unlit/Transparent Colored";

	Material mMat;

	/// <summary>A texture without a material gets a plain one on first use, as NGUI makes one for a bare texture.</summary>
	public Material material
	{
		get
		{
			if (mMat == null) mMat = new Material(Shader.Find(DefaultShader));
			return mMat;
		}
		set { mMat = value; }
	}

	public Texture mainTexture
	{
		get { return material.mainTexture; }
		set { material.mainTexture = value; }
	}

	public Shader shader
	{
		get { return material.shader; }
		set { material.shader = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mMat != null ? mMat.mainTexture : null;
		if (tex != null) SetPixelSize(tex.width, tex.height);
	}
}
