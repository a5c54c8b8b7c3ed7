// Stand-in for 2D Toolkit (headless): sprite animator, frames advanced by Time.deltaTime at the clip's fps
using System;
using UnityEngine;

/// <summary>
/// Play only selects the clip; frames, their events and the end of a Once clip are all reported
/// from Update, so a caller's own work after Play runs before any callback.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip m_Clip;
	private float m_Fps;
	private float m_Time;   // frames elapsed since the clip's frame 0, unwrapped
	private int m_Done;     // last unwrapped frame already reported
	private bool m_Playing;
	private bool m_Paused;
	private int m_PlayId;   // changes whenever a play starts or a Once clip ends

	public tk2dSpriteAnimationClip CurrentClip { get { return m_Clip; } }

	public bool Playing { get { return m_Playing; } }

	public bool Paused { get { return m_Paused; } }

	public float ClipFps
	{
		get { return m_Fps; }
		set { m_Fps = value; }
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return Library == null ? null : Library.GetClipByName(name);
	}

	public bool IsPlaying(string name)
	{
		return m_Playing && m_Clip != null && m_Clip.name == name;
	}

	public void Play(string name)
	{
		PlayFromFrame(name, 0);
	}

	public void PlayFromFrame(string name, int frame)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if (clip == null)
		{
			Debug.LogError("tk2dSpriteAnimator: no clip " + name + " on " + gameObject.name);
			return;
		}
		m_Clip = clip;
		m_Fps = clip.fps;
		m_Time = Mathf.Clamp(frame, 0, clip.frames.Length - 1);
		m_Done = (int)m_Time - 1;
		m_Playing = true;
		m_Paused = false;
		m_PlayId++;
	}

	public void Pause()
	{
		m_Paused = true;
	}

	public void Resume()
	{
		m_Paused = false;
	}

	private void Update()
	{
		if (!m_Playing || m_Paused) return;
		m_Time += Time.deltaTime * m_Fps;
		int playId = m_PlayId;
		tk2dSpriteAnimationClip clip = m_Clip;
		int n = clip.frames.Length;
		int reached = (int)m_Time;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && reached >= n)
		{
			reached = n - 1;
		}
		else if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
		{
			reached = 0;
		}
		while (m_Done < reached)
		{
			m_Done++;
			int frame = FrameAt(m_Done);
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			if (sprite != null) sprite.SetSprite(clip.frames[frame].spriteCollection, clip.frames[frame].spriteId);
			if (clip.frames[frame].triggerEvent && AnimationEventTriggered != null)
			{
				AnimationEventTriggered(this, clip, frame);
				if (playId != m_PlayId || !m_Playing || m_Paused || !this) return;
			}
		}
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && m_Time >= n)
		{
			m_Playing = false;
			m_PlayId++;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}

	private int FrameAt(int k)
	{
		int n = m_Clip.frames.Length;
		switch (m_Clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Loop:
				return k % n;
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				if (n < 2) return 0;
				k %= 2 * n - 2;
				return k < n ? k : 2 * n - 2 - k;
			case tk2dSpriteAnimationClip.WrapMode.Single:
				return 0;
			default:
				return Math.Min(k, n - 1);
		}
	}
}
