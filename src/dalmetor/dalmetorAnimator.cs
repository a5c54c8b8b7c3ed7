/*
 * Drives the tk2dSprite and tk2dSpriteAnimator on its GameObject. Load fetches a library by name
 * through ResManager and fills both parts, and every Play overload ends in PlayClip, which stores
 * the caller's callbacks and starts the clip. Both tk2d events go through the fields PlayClip
 * sets, while Update runs the stored load callback and counts the frames of looping clips.
 */
using System;
using UnityEngine;

namespace dalmetor
{
	/// <summary>
	/// Animated entity over a tk2d sprite animator on the same object. Load finishes and clip
	/// events and completions arrive from the components' own updates, never inside Load or Play.
	/// Each Play replaces both callbacks. A Loop clip reports completion at the end of every cycle.
	/// </summary>
	public class dalmetorAnimator : Entity
	{
		public enum WrapMode
		{
			Loop = 0,
			Once = 1,
		}

		private tk2dSpriteAnimator m_Animator;
		private tk2dSprite m_Sprite;
		private bool m_IsLoaded;
		private bool m_PlayAutomatically;
		private Action m_LoadedCallback;
		private Action<string> m_AniCompleted;
		private Action<string, string> m_AniEventTriggered;
		private float m_LoopFrame;

		void Awake()
		{
			m_Sprite = GetComponent<tk2dSprite>();
			m_Animator = GetComponent<tk2dSpriteAnimator>();
			// Hooked once here; later plays only swap the stored callbacks that these handlers
			// forward to.
			m_Animator.AnimationEventTriggered = OnAnimationEventTriggered;
			m_Animator.AnimationCompleted = OnAnimationCompleted;
		}

		public Color aColor
		{
			get { return m_Sprite.color; }
			set { m_Sprite.color = value; }
		}

		protected virtual bool IsValidToSwitchAnimation(string name, bool forceSwitch)
		{
			return true;
		}

		protected virtual void OnSwitchAnimtion(string preAnim, string curAnim)
		{
		}

		public void Load(string collectName, Action callback)
		{
			ResManager.ReqSpriteAnimation(collectName, (tk2dSpriteAnimation anim) =>
			{
				// True once the object was destroyed before the library arrived, and the result is
				// then dropped.
				if (!this)
				{
					return;
				}
				m_Animator.Library = anim;
				// Needs a library whose first clip has a frame, because the sprite's collection is
				// read from it.
				m_Sprite.Collection = anim.clips[0].frames[0].spriteCollection;
				m_IsLoaded = true;
				// Stored, not called: Update runs it on the next frame, after any automatic Play
				// below.
				m_LoadedCallback = callback;
				if (m_PlayAutomatically)
				{
					Play(anim.clips[0].name);
				}
			});
		}

		public void PlayAutomatically(bool automatically)
		{
			m_PlayAutomatically = automatically;
		}

		public bool ContainsClip(string clipName)
		{
			return m_Animator.GetClipByName(clipName) != null;
		}

		public bool IsPlaying(string name)
		{
			return m_Animator.IsPlaying(name);
		}

		public void Play(string name)
		{
			Play(name, WrapMode.Loop);
		}

		public void Play(string name, WrapMode mode)
		{
			Play(name, mode, null);
		}

		public void Play(string name, WrapMode mode, Action<string> aniCompleted)
		{
			Play(name, mode, aniCompleted, null);
		}

		public void Play(string name, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
		{
			Play(name, mode, aniCompleted, aniEventTriggered, false);
		}

		/// <summary>
		/// Refused by IsValidToSwitchAnimation or before the library has loaded; a missing clip
		/// is logged and nothing plays, no callback comes.
		/// </summary>
		public void Play(string name, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered, bool forceSwitch)
		{
			if (!IsValidToSwitchAnimation(name, forceSwitch) || !m_IsLoaded)
			{
				return;
			}
			aIsActive = true;
			// Read before PlayClip changes the clip, so OnSwitchAnimtion gets the clip being left,
			// or an empty string.
			string preAnim = m_Animator.CurrentClip != null ? m_Animator.CurrentClip.name : string.Empty;
			if (PlayClip(name, 0, mode, aniCompleted, aniEventTriggered))
			{
				OnSwitchAnimtion(preAnim, name);
			}
		}

		/// <summary>
		/// Unlike Play, no switch check and no OnSwitchAnimtion.
		/// </summary>
		public void PlayFromFrame(string name, int frame, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
		{
			PlayClip(name, frame, mode, aniCompleted, aniEventTriggered);
		}

		bool PlayClip(string name, int frame, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
		{
			// Set before the lookup, so a missing clip still drops the previous callbacks.
			m_AniCompleted = aniCompleted;
			m_AniEventTriggered = aniEventTriggered;
			tk2dSpriteAnimationClip clip = m_Animator.GetClipByName(name);
			if (clip == null)
			{
				Debug.LogError("the clip is null ani name " + name + "  " + aObj.name);
				return false;
			}
			// The wrap mode is written onto the clip, which every animator of the library shares.
			clip.wrapMode = mode == WrapMode.Once ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop;
			m_Animator.PlayFromFrame(name, frame);
			// Update counts cycles from the start frame, so starting at frame 3 of an 8-frame clip
			// gives the first completion 5 frames later.
			m_LoopFrame = frame;
			return true;
		}

		public virtual void Pause()
		{
			m_Animator.Pause();
		}

		public virtual void Resume()
		{
			m_Animator.Resume();
		}

		public virtual void Destroy()
		{
			m_LoadedCallback = null;
			m_AniCompleted = null;
			m_AniEventTriggered = null;
			UnityEngine.Object.Destroy(gameObject);
		}

		void OnAnimationEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
		{
			if (m_AniEventTriggered != null)
			{
				m_AniEventTriggered(clip.name, clip.frames[frame].eventInfo);
			}
		}

		void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
		{
			if (m_AniCompleted != null)
			{
				// Loop clips get theirs from Update's own count.
				m_AniCompleted(clip.name);
			}
		}

		void Update()
		{
			if (m_LoadedCallback != null)
			{
				// Cleared before the call so it runs only once.
				Action callback = m_LoadedCallback;
				m_LoadedCallback = null;
				callback();
			}
			tk2dSpriteAnimationClip clip = m_Animator.CurrentClip;
			// Only a playing, unpaused Loop clip with a completion callback is counted.
			if (m_AniCompleted == null || clip == null || clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Loop
			    || !m_Animator.Playing || m_Animator.Paused)
			{
				return;
			}
			// At 10 fps and 0.05 s per Update this adds 0.5 frames.
			m_LoopFrame += Time.deltaTime * m_Animator.ClipFps;
			if (m_LoopFrame >= clip.frames.Length)
			{
				// The excess carries over, so 8.3 on an 8-frame clip leaves 0.3.
				m_LoopFrame -= clip.frames.Length;
				m_AniCompleted(clip.name);
			}
		}
	}
}
