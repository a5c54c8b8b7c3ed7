// Stand-in for the Unity engine (headless): the player loop that runs frames, and Time
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Runs a fixed frame loop over static lists of objects, behaviours, coroutines, invokes and
	/// pending destroys. Each Frame advances Time and calls Start, FixedUpdate, Update, due
	/// invokes, coroutines, LateUpdate and OnGUI, then end-of-frame coroutines and destructions.
	/// Reset clears all of it.
	/// </summary>
	public static class Player
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();

		public static bool IsQuit { get; private set; }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !IsQuit; i++) Frame();
		}

		public static void Frame()
		{
			if (IsQuit) return;
			Time.Advance();
			Each(b => !b.m_Started, b => { b.m_Started = true; Messages.Call(b, "Start"); });
			// This stub runs FixedUpdate once per frame and ignores fixedDeltaTime, while Unity
			// runs it zero or more times per frame.
			Each(b => b.m_Started, b => Messages.Call(b, "FixedUpdate"));
			Each(b => b.m_Started, b => Messages.Call(b, "Update"));
			RunInvokes();
			foreach (var c in s_Coroutines.ToArray()) if (!c.WaitsEndOfFrame && c.Ready && Live(c.m_Owner)) c.Step();
			Each(b => b.m_Started, b => Messages.Call(b, "LateUpdate"));
			GUI.BeginFrame();
			Each(b => b.m_Started, b => Messages.Call(b, "OnGUI"));
			GUI.EndFrame();
			foreach (var c in s_Coroutines.ToArray()) if (c.WaitsEndOfFrame && c.Ready && Live(c.m_Owner)) c.Step();
			RunDestroys();
		}

		static void Each(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> what)
		{
			foreach (var b in s_Behaviours.ToArray())
				if (b.m_EnableCalled && Live(b) && when(b)) what(b);
		}

		// not destroyed and not marked for destruction this frame
		static bool Live(MonoBehaviour b)
		{
			if (Object.IsNull(b) || b.m_PendingDestroy) return false;
			for (var t = b.transform; t != null; t = t.m_Parent) if (t.gameObject.m_PendingDestroy) return false;
			return true;
		}

		static void RunInvokes()
		{
			foreach (var i in s_Invokes.ToArray())
			{
				if (Object.IsNull(i.m_Owner)) { s_Invokes.Remove(i); continue; }
				if (Time.time < i.m_Due || !s_Invokes.Contains(i)) continue;
				if (i.m_Repeat > 0) i.m_Due += i.m_Repeat; else s_Invokes.Remove(i);
				if (!i.m_Owner.gameObject.activeInHierarchy) continue;
				if (!Messages.Call(i.m_Owner, i.m_Method)) Debug.LogError("Trying to Invoke method: " + i.m_Owner.GetType().Name + "." + i.m_Method + " couldn't be called.");
			}
		}

		internal static void ScheduleDestroy(Object o, float t) => s_Destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));

		static void RunDestroys()
		{
			var due = s_Destroys.FindAll(d => d.Value <= Time.time);
			s_Destroys.RemoveAll(d => d.Value <= Time.time);
			foreach (var d in due)
				if (!Object.IsNull(d.Key)) d.Key.DoDestroy();
		}

		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is Behaviour b) b.OnActivated();
			}
			foreach (var ch in go.m_Transform.m_Children.ToArray())
				if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is Behaviour b) b.OnDeactivated();
			foreach (var ch in go.m_Transform.m_Children.ToArray()) Deactivate(ch.gameObject);
		}

		// activates a freshly built tree (Instantiate)
		internal static void Activated(GameObject go) { if (go.activeInHierarchy) Activate(go); }

		public static void Focus(bool focus)
		{
			foreach (var b in s_Behaviours.ToArray()) if (b.m_Awoken && !b.m_Destroyed) Messages.Call(b, "OnApplicationFocus", focus);
		}

		public static void Quit()
		{
			if (IsQuit) return;
			IsQuit = true;
			foreach (var b in s_Behaviours.ToArray()) if (b.m_Awoken && !b.m_Destroyed) Messages.Call(b, "OnApplicationQuit");
		}

		public static void Reset()
		{
			foreach (var go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			IsQuit = false;
			Time.Reset();
			GUI.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reload();
		}
	}

	public static class Time
	{
		static double s_Time, s_Real;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime => deltaTime;
		public static float time => (float)s_Time;
		public static float unscaledTime => (float)s_Real;
		public static float timeSinceLevelLoad => (float)s_Time;
		public static float realtimeSinceStartup => (float)s_Real;
		public static float fixedTime => (float)s_Time;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			// In this stub each frame adds 1/targetFrameRate seconds, or 1/30 when it is unset,
			// with no wall-clock time, while Unity measures real elapsed time.
			int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			unscaledDeltaTime = 1f / fps;
			deltaTime = unscaledDeltaTime * timeScale;
			s_Time += deltaTime;
			s_Real += unscaledDeltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			s_Time = s_Real = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}
}
