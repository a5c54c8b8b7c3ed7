using System.Globalization;
using UnityEngine;

/// <summary>
/// Small math and parse helpers for battle config values and clip event strings such as
/// "attack(10,20)", "dead(0,0,1001)" or "skill_flash(5,30,red)".
/// </summary>
public class MathUtil
{
	/// <summary>
	/// (a[0], a[1]); a shorter array gives zero.
	/// </summary>
	public static Vector2 GetVec2(float[] a)
	{
		return GetVec2(a, 0);
	}

	public static Vector2 GetVec2(float[] a, int startIdx)
	{
		if (a.Length < startIdx + 2)
			return Vector2.zero;
		return new Vector2(a[startIdx], a[startIdx + 1]);
	}

	public static Vector2 GetVec2(int[] a)
	{
		if (a.Length < 2)
			return Vector2.zero;
		return new Vector2(a[0], a[1]);
	}

	/// <summary>
	/// r,g,b[,a] in 0..1; an empty value gives Color.white (no tint).
	/// </summary>
	public static Color GetColor(float[] c)
	{
		if (c.Length < 3)
			return Color.white;
		return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
	}

	public static Vector3 NegativeX(Vector3 v)
	{
		return new Vector3(-Mathf.Abs(v.x), v.y, v.z);
	}

	public static Vector3 PositiveX(Vector3 v)
	{
		return new Vector3(Mathf.Abs(v.x), v.y, v.z);
	}

	/// <summary>
	/// The tag before "(": "attack(10,20)" gives "attack".
	/// </summary>
	public static string StartWith(string info)
	{
		int idx = info.IndexOf('(');
		return (idx < 0 ? info : info.Substring(0, idx)).Trim();
	}

	/// <summary>
	/// The numbers inside "tag(x,y[,z])"; a tag without numbers gives zero.
	/// </summary>
	public static Vector3 ParseVector3FromString(string info)
	{
		string[] args = GetArgs(info);
		float[] v = new float[3];
		for (int i = 0; i < args.Length && i < 3; i++)
		{
			v[i] = float.Parse(args[i], CultureInfo.InvariantCulture);
		}
		return new Vector3(v[0], v[1], v[2]);
	}

	/// <summary>
	/// "skill_flash(x,y,color)".
	/// </summary>
	public static void ParseVectorAndColorFromString(string info, out Vector2 pos, out string color)
	{
		string[] args = GetArgs(info);
		pos = new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
		color = args[2];
	}

	static string[] GetArgs(string info)
	{
		int begin = info.IndexOf('(');
		int end = info.LastIndexOf(')');
		if (begin < 0 || end <= begin + 1)
			return new string[0];
		string[] args = info.Substring(begin + 1, end - begin - 1).Split(',');
		for (int i = 0; i < args.Length; i++)
		{
			args[i] = args[i].Trim();
		}
		return args;
	}

	/// <summary>
	/// A point given in a unit's space: offset from its position, x mirrored with its facing, not
	/// scaled (the callers scale anchors themselves).
	/// </summary>
	public static Vector3 LocalToWorld(Transform trans, Vector3 local)
	{
		Vector3 pos = trans.position;
		return new Vector3(pos.x + local.x * Mathf.Sign(trans.lossyScale.x), pos.y + local.y, pos.z + local.z);
	}

	/// <summary>
	/// Whether p lies between a and b on x, ends included (a bullet passed its target this step).
	/// </summary>
	public static bool IsInTwoPointInter(Vector3 a, Vector3 b, Vector3 p)
	{
		return (p.x - a.x) * (p.x - b.x) <= 0;
	}
}
