// Stand-in for the Unity engine (headless): MonoBehaviour with coroutines and Invoke
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs coroutines started by enumerator or method name and keeps them in Player's shared
	/// coroutine list. The first step runs at once, and the frame loop later checks Ready and calls
	/// Step again. Coroutine keeps a stack of nested enumerators and what each one yielded. Invoke
	/// only queues due entries for that loop.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		public bool useGUILayout = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var ms = Messages.Find(GetType(), methodName);
			if (ms.Length == 0) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var ps = ms[0].GetParameters();
			object ret;
			try { ret = ms[0].Invoke(this, ps.Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
			return ret is IEnumerator e ? StartCoroutine(e, methodName) : null;
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_Destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, methodName);
			Player.s_Coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (var c in Player.s_Coroutines.ToArray()) if (c.m_Owner == this && c.m_MethodName == methodName) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Player.s_Coroutines.ToArray()) if (c.m_Owner == this && c.m_Root == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
		public void StopAllCoroutines() { foreach (var c in Player.s_Coroutines.ToArray()) if (c.m_Owner == this) c.Stop(); }

		public void Invoke(string methodName, float time) => Player.s_Invokes.Add(new InvokeEntry { m_Owner = this, m_Method = methodName, m_Due = Time.time + time, m_Repeat = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate)
			=> Player.s_Invokes.Add(new InvokeEntry { m_Owner = this, m_Method = methodName, m_Due = Time.time + time, m_Repeat = repeatRate });
		public void CancelInvoke() => Player.s_Invokes.RemoveAll(i => i.m_Owner == this);
		public void CancelInvoke(string methodName) => Player.s_Invokes.RemoveAll(i => i.m_Owner == this && i.m_Method == methodName);
		public bool IsInvoking() => Player.s_Invokes.Exists(i => i.m_Owner == this);
		public bool IsInvoking(string methodName) => Player.s_Invokes.Exists(i => i.m_Owner == this && i.m_Method == methodName);
	}

	internal class InvokeEntry
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal float m_Due, m_Repeat;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// This stub gives WaitForFixedUpdate no special handling, so the coroutine resumes on the next
	/// frame with plain yields, after Update. Unity resumes it after FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_WaitUntil;
		int m_MinFrame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal bool WaitsEndOfFrame => m_Wait is WaitForEndOfFrame;

		internal bool Ready
		{
			get
			{
				if (m_Done || Time.frameCount < m_MinFrame) return false;
				switch (m_Wait)
				{
					case WaitForSeconds _: return Time.time >= m_WaitUntil;
					case WWW w: return w.isDone;
					case Coroutine c: return c.m_Done;
					default: return true;
				}
			}
		}

		internal void Step()
		{
			while (!m_Done && m_Stack.Count > 0)
			{
				if (Object.IsNull(m_Owner)) { Stop(); return; }
				var e = m_Stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
				if (m_Done) return;
				if (!moved) { m_Stack.Pop(); continue; }
				var y = e.Current;
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = y;
				m_MinFrame = y is WaitForEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				return;
			}
			Stop();
		}

		internal void Stop()
		{
			m_Done = true;
			Player.s_Coroutines.Remove(this);
		}
	}
}
