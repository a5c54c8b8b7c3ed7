// Stand-in for the Unity engine (headless): AndroidJavaClass/AndroidJavaObject, the bridge to the platform SDK stand-in
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal object m_Host;
		internal readonly string m_Name;

		/// <summary>
		/// Unlike Unity, which creates a Java object through JNI, this stub binds to the object
		/// registered in AndroidJavaClass.Hosts under the class name and reaches its methods,
		/// fields and properties by reflection; with no host, a call logs a warning and returns
		/// default.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { m_Name = className; AndroidJavaClass.Hosts.TryGetValue(className, out m_Host); }
		internal AndroidJavaObject(string name, object host) { m_Name = name; m_Host = host; }

		public void Call(string methodName, params object[] args) => Invoke(methodName, args);
		public T Call<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));
		public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));
		public T Get<T>(string fieldName) => GetStatic<T>(fieldName);

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(m_Name + "." + fieldName, m_Host);
			if (m_Host == null) { Debug.LogWarning("AndroidJavaObject: no host for " + m_Name); return default; }
			const BindingFlags bf = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
			var f = m_Host.GetType().GetField(fieldName, bf);
			if (f != null) return Convert<T>(f.GetValue(m_Host));
			var p = m_Host.GetType().GetProperty(fieldName, bf);
			return p != null ? Convert<T>(p.GetValue(m_Host)) : default;
		}

		static T Convert<T>(object o) => o == null ? default : o is T t ? t : (T)System.Convert.ChangeType(o, typeof(T));

		object Invoke(string methodName, object[] args)
		{
			if (m_Host == null) { Debug.LogWarning("AndroidJavaObject: no host for " + m_Name + ", " + methodName + " not called"); return null; }
			args ??= new object[0];
			foreach (var m in m_Host.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
				{
					try { return m.Invoke(m.IsStatic ? null : m_Host, args); }
					catch (ArgumentException) { continue; }
					catch (TargetInvocationException e) { throw e.InnerException ?? e; }
				}
			Debug.LogWarning("AndroidJavaObject: " + m_Host.GetType().Name + " has no method " + methodName + " taking " + args.Length + " arguments");
			return null;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		// class name -> the object standing in for it
		public static readonly Dictionary<string, object> Hosts = new Dictionary<string, object>();

		public AndroidJavaClass(string className) : base(className, Hosts.TryGetValue(className, out var h) ? h : null) { }
	}
}
