// Stand-in for 2D Toolkit (headless): animation library, clips and frames, read from a clip-list text file
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Clip-list file (the headless form of an animation library bundle, e.g. res/animation/hero1.bundle):
/// <code>
/// # comment
/// tk2dSpriteAnimation
/// idle   10 Loop 4
/// attack 12 Once 6 3:attack(0,0) 5:cast(10, 20)
/// </code>
/// The first meaningful line is the word tk2dSpriteAnimation (it marks the file as a library).
/// Then one clip a line: name, fps, wrap mode (Loop, Once, PingPong, Single), frame count, and
/// for each frame that carries an event <c>frameIndex:eventInfo</c> (0-based; the event info runs up
/// to the next <c>index:</c> or the end of the line). Art is blank: every frame shows the sprite
/// <c>clipName/frameIndex</c> of one collection named after the library.
/// </summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
	public const string Header = "tk2dSpriteAnimation";

	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	private static readonly Regex s_Event = new Regex(@"(\d+):(.+?)(?=\s+\d+:|\s*$)");

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip clip in clips)
		{
			if (clip.name == name) return clip;
		}
		return null;
	}

	public static bool IsLibraryText(string text)
	{
		foreach (string line in Lines(text))
		{
			return line == Header;
		}
		return false;
	}

	/// <summary>Makes a GameObject named <paramref name="name"/> holding the library the text describes.</summary>
	public static tk2dSpriteAnimation LoadFromText(string name, string text)
	{
		tk2dSpriteAnimation anim = new GameObject(name).AddComponent<tk2dSpriteAnimation>();
		tk2dSpriteCollectionData coll = new tk2dSpriteCollectionData(name);
		List<tk2dSpriteAnimationClip> list = new List<tk2dSpriteAnimationClip>();
		foreach (string line in Lines(text))
		{
			if (line == Header) continue;
			string[] f = line.Split((char[])null, 5, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 4) throw new FormatException("tk2dSpriteAnimation " + name + ": bad clip line '" + line + "'");
			tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
			clip.name = f[0];
			clip.fps = float.Parse(f[1], CultureInfo.InvariantCulture);
			clip.wrapMode = (tk2dSpriteAnimationClip.WrapMode)Enum.Parse(typeof(tk2dSpriteAnimationClip.WrapMode), f[2], true);
			clip.frames = new tk2dSpriteAnimationFrame[Math.Max(1, int.Parse(f[3]))];
			for (int i = 0; i < clip.frames.Length; i++)
			{
				tk2dSpriteAnimationFrame frame = new tk2dSpriteAnimationFrame();
				frame.spriteCollection = coll;
				frame.spriteId = coll.AddSprite(clip.name + "/" + i);
				clip.frames[i] = frame;
			}
			if (f.Length > 4)
			{
				foreach (Match m in s_Event.Matches(f[4]))
				{
					tk2dSpriteAnimationFrame frame = clip.frames[int.Parse(m.Groups[1].Value)];
					frame.triggerEvent = true;
					frame.eventInfo = m.Groups[2].Value.Trim();
				}
			}
			list.Add(clip);
		}
		anim.clips = list.ToArray();
		return anim;
	}

	private static IEnumerable<string> Lines(string text)
	{
		foreach (string raw in (text ?? string.Empty).Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length > 0 && line[0] != '#') yield return line;
		}
	}
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once, PingPong, Single }

	public string name;
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
	public string eventInfo = string.Empty;
}
