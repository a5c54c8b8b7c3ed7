// Stand-in for the Unity engine (headless): Object, GameObject, Component, Behaviour, instantiate/destroy
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's object lifetime on top of Player's lists. Equality and bool conversion treat
	/// destroyed objects as null, and GameObject owns a component list headed by its Transform.
	/// Activation changes go through Player to Behaviour, which tracks Awake and OnEnable state so
	/// they are not called twice. Messages finds methods by name through reflection and caches them
	/// for engine callbacks, SendMessage and coroutines started by name.
	/// </summary>
	public class Object
	{
		static int s_NextId;
		internal string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_PendingDestroy;
		readonly int m_Id = ++s_NextId;
		public HideFlags hideFlags;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string v) => m_Name = v;
		public int GetInstanceID() => m_Id;

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => m_Id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (t <= 0) obj.m_PendingDestroy = true;
			Player.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// This stub ignores allowDestroyingAssets, so a template asset is destroyed like any other
		/// object, while Unity refuses to destroy assets unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsNull(obj)) obj.DoDestroy();
		}
		public static void DestroyObject(Object obj) => Destroy(obj);
		internal virtual void DoDestroy() => m_Destroyed = true;

		/// <summary>
		/// The body is empty in this stub, so it has no effect, while Unity keeps the object alive
		/// across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.Clone(go, null);
			if (original is Component c) return Cloner.CloneWith(c);
			// Other objects get a shallow member copy in this stub, so reference fields such as
			// lists stay shared with the original, while Unity copies the serialized data into the
			// new instance.
			var copy = (Object)original.MemberwiseClone();
			typeof(Object).GetField("m_Id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++s_NextId);
			copy.m_Name = original.m_Name + "(Clone)";
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var o = Instantiate(original);
			var t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static Object Instantiate(Object original, Transform parent)
		{
			var o = Instantiate(original);
			var t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) t.SetParent(parent, false);
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static Object FindObjectOfType(Type type)
		{
			var a = FindObjectsOfType(type);
			return a.Length > 0 ? a[0] : null;
		}
		/// <summary>
		/// This stub searches only components, so asking for typeof(GameObject) returns an empty
		/// array here, while Unity returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var go in Player.s_Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.m_Components)
						if (type.IsInstanceOfType(c) && !IsNull(c)) r.Add(c);
			return r.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			m_Name = name ?? "";
			m_IsAsset = asset;
			m_Transform = (Transform)Component.Create(typeof(Transform), this);
			m_Components.Add(m_Transform);
			if (!asset) Player.s_Objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public bool activeSelf => m_ActiveSelf;
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				var p = m_Transform.m_Parent;
				return p == null ? !m_IsAsset : p.gameObject.activeInHierarchy;
			}
		}
		// active state along the parent chain, ignoring whether the tree is a scene object or a template
		internal bool ActiveChain => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.ActiveChain);

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Player.ActivationChanged(this, was);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform c in m_Transform) c.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}
		/// <summary>
		/// This stub only compares strings, so an undefined tag just gives false, while Unity logs
		/// an error for a tag not defined in the project.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) return null;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = Component.Create(componentType, this);
			m_Components.Add(c);
			if (c is MonoBehaviour mb && !m_IsAsset) Player.s_Behaviours.Add(mb);
			if (activeInHierarchy && c is Behaviour b) b.OnActivated();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Cloner.FindType(className));

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default; }
		public Component GetComponent(string type)
		{
			foreach (var c in m_Components)
				for (var t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type && !c.m_Destroyed) return c;
			return null;
		}
		public Component[] GetComponents(Type type) => Collect<Component>(type, false, true).ToArray();
		public T[] GetComponents<T>() => Collect<T>(typeof(T), false, true).ToArray();
		public Component GetComponentInChildren(Type type) { var l = Collect<Component>(type, true, false); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInChildren<T>() { var l = Collect<T>(typeof(T), true, false); return l.Count > 0 ? l[0] : default; }
		public T GetComponentInChildren<T>(bool includeInactive) { var l = Collect<T>(typeof(T), true, includeInactive); return l.Count > 0 ? l[0] : default; }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect<Component>(type, true, includeInactive).ToArray();
		public T[] GetComponentsInChildren<T>() => Collect<T>(typeof(T), true, false).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, includeInactive).ToArray();
		public T GetComponentInParent<T>()
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
				if (t.gameObject.ActiveChain) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			for (var t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.gameObject.ActiveChain) r.AddRange(t.gameObject.GetComponents<T>());
			return r.ToArray();
		}

		List<T> Collect<T>(Type type, bool children, bool includeInactive)
		{
			var r = new List<T>();
			if (!includeInactive && !ActiveChain) return r;
			CollectInto(r, type, children, includeInactive);
			return r;
		}
		void CollectInto<T>(List<T> r, Type type, bool children, bool includeInactive)
		{
			foreach (var c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c) && c is T t) r.Add(t);
			if (!children) return;
			foreach (var ch in m_Transform.m_Children)
				if (includeInactive || ch.gameObject.m_ActiveSelf) ch.gameObject.CollectInto(r, type, true, includeInactive);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (var go in Descendants(true)) any |= Messages.Send(go, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = m_Transform; t != null; t = t.m_Parent) any |= Messages.Send(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		// this object and every descendant, depth first
		internal List<GameObject> Descendants(bool self)
		{
			var r = new List<GameObject>();
			void Walk(GameObject g) { r.Add(g); foreach (var ch in g.m_Transform.m_Children) Walk(ch.gameObject); }
			Walk(this);
			if (!self) r.RemoveAt(0);
			return r;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (var go in Player.s_Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (slash < 0) { if (go.name == path) return go; continue; }
				if (go.m_Transform.m_Parent != null || go.name != path.Substring(0, slash)) continue;
				var t = go.m_Transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		// the scene's root objects in creation order (the stand-in's listing of the scene, for the screen dump)
		public static GameObject[] GetRootObjects() => Player.s_Objects.FindAll(g => g.m_Transform.m_Parent == null).ToArray();
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag)
		{
			var a = FindGameObjectsWithTag(tag);
			return a.Length > 0 ? a[0] : null;
		}
		/// <summary>
		/// This stub returns an empty array for an undefined tag, while Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
			=> Player.s_Objects.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();

		internal override void DoDestroy()
		{
			if (m_Destroyed) return;
			bool was = activeInHierarchy;
			if (was) Player.Deactivate(this);
			var all = Descendants(true);
			foreach (var go in all)
				foreach (var c in go.m_Components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						mb.StopAllCoroutines();
						mb.CancelInvoke();
						if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
						Player.s_Behaviours.Remove(mb);
					}
					c.m_Destroyed = true;
				}
			var p = m_Transform.m_Parent;
			if (p != null) { p.m_Children.Remove(m_Transform); m_Transform.m_Parent = null; }
			foreach (var go in all) { go.m_Destroyed = true; Player.s_Objects.Remove(go); }
		}
	}

	public class Component : Object
	{
		[ThreadStatic] static GameObject s_Constructing;
		internal GameObject m_GameObject;

		public Component() { m_GameObject = s_Constructing; }

		internal static Component Create(Type t, GameObject go)
		{
			var prev = s_Constructing;
			s_Constructing = go;
			try
			{
				const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				object o;
				var ctor = t.GetConstructor(bf, null, Type.EmptyTypes, null);
				if (ctor != null) o = ctor.Invoke(null);
				else
				{
					var cs = t.GetConstructors(bf);
					Array.Sort(cs, (a, b) => a.GetParameters().Length - b.GetParameters().Length);
					var ps = cs[0].GetParameters();
					var args = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++)
						args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
					o = cs[0].Invoke(args);
				}
				var c = (Component)o;
				c.m_GameObject = go;
				return c;
			}
			catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			finally { s_Constructing = prev; }
		}

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.m_Transform;
		internal override string GetName() => m_GameObject != null ? m_GameObject.name : m_Name;
		internal override void SetName(string v) { if (m_GameObject != null) m_GameObject.name = v; else m_Name = v; }
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string t) => m_GameObject.tag == t;

		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(string type) => m_GameObject.GetComponent(type);
		public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public Component GetComponentInChildren(Type t) => m_GameObject.GetComponentInChildren(t);
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => m_GameObject.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessageUpwards(methodName, value, options);

		// old shortcut properties
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		internal override void DoDestroy()
		{
			if (m_Destroyed) return;
			if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
			if (this is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Call(mb, "OnDisable"); }
				if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
				Player.s_Behaviours.Remove(mb);
			}
			m_Destroyed = true;
			m_GameObject?.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_EnableCalled;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Destroyed || !(this is MonoBehaviour)) return;
				if (value && m_Awoken && !m_EnableCalled && gameObject.activeInHierarchy) { m_EnableCalled = true; Messages.Call(this, "OnEnable"); }
				else if (!value && m_EnableCalled) { m_EnableCalled = false; Messages.Call(this, "OnDisable"); }
			}
		}
		public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;

		// the object became active in the hierarchy (or the component was added to an active object)
		internal void OnActivated()
		{
			if (m_Destroyed) return;
			if (!(this is MonoBehaviour)) { m_Awoken = true; return; }
			if (!m_Awoken) { m_Awoken = true; Messages.Call(this, "Awake"); }
			if (m_Enabled && !m_EnableCalled && !m_Destroyed && gameObject.activeInHierarchy) { m_EnableCalled = true; Messages.Call(this, "OnEnable"); }
		}
		internal void OnDeactivated()
		{
			if (m_EnableCalled) { m_EnableCalled = false; Messages.Call(this, "OnDisable"); }
			if (this is MonoBehaviour mb) mb.StopAllCoroutines();
		}
	}

	// finds and calls methods by name (any access), as Unity's messages do
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name), out var r)) return r;
				var l = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
				return s_Cache[(type, name)] = l.ToArray();
			}
		}

		internal static bool Has(Object target, string name) => Find(target.GetType(), name).Length > 0;

		// calls target.name(arg) (or name() if that is what it declares); returns false if there is no such method
		// engine calls (message == false) without an argument take only a parameterless method
		internal static bool Call(Object target, string name, object arg = null, bool message = false)
		{
			var ms = Find(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo zero = null, one = null, anyOne = null;
			foreach (var m in ms)
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) zero ??= m;
				else
				{
					anyOne ??= m;
					if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) one ??= m;
				}
			}
			var pick = arg != null ? one ?? zero : message ? zero ?? one ?? anyOne : zero;
			if (pick == null && !message) return false;
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": parameter type mismatch");
				return true;
			}
			var pars = pick.GetParameters();
			object[] args = pars.Length == 0 ? null : new[] { arg ?? (pars[0].ParameterType.IsValueType ? Activator.CreateInstance(pars[0].ParameterType) : null) };
			try
			{
				var ret = pick.Invoke(target, args);
				if (ret is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			return true;
		}

		// like Unity, messages are not sent to inactive objects (disabled components do get them)
		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) any |= Call(c, name, arg, true);
			return any;
		}
	}
}
