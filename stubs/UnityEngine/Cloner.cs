// Stand-in for the Unity engine (headless): Instantiate's copy of a GameObject tree and type lookup by name
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			map ??= new Dictionary<Object, Object>();
			var root = Build(src, map);
			root.m_Name = src.m_Name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, c.GetType(), map);
			Player.Activated(root);
			return root;
		}

		internal static Component CloneWith(Component c)
		{
			var map = new Dictionary<Object, Object>();
			Clone(c.gameObject, map);
			return (Component)map[c];
		}

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_Name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var comp in src.m_Components)
			{
				if (comp is Transform || comp.m_Destroyed) continue;
				var c = Component.Create(comp.GetType(), go);
				go.m_Components.Add(c);
				if (c is MonoBehaviour mb) Player.s_Behaviours.Add(mb);
				if (c is Behaviour b) b.m_Enabled = ((Behaviour)comp).m_Enabled;
				map[comp] = c;
			}
			foreach (var ch in src.transform.m_Children)
			{
				var cg = Build(ch.gameObject, map);
				cg.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cg.transform);
			}
			return go;
		}

		static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth = 0)
		{
			for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType.IsPointer) continue;
					// Unlike Unity's Instantiate, which copies only serialized fields, private
					// fields holding value types, strings, engine objects, arrays, lists or
					// Serializable classes are copied here too; only other private references keep
					// the clone's own value.
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if (Copy(f.GetValue(src), serialized, map, depth, out var v)) f.SetValue(dst, v);
				}
		}

		// the copy of one field value; false leaves the clone's own value
		static bool Copy(object v, bool serialized, Dictionary<Object, Object> map, int depth, out object r)
		{
			r = v;
			switch (v)
			{
				case null: return true;
				case Object o: r = map.TryGetValue(o, out var m) ? m : o; return true;
				case string _: return true;
				case Delegate _: return false;
				case Array a when a.Rank == 1:
					{
						var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), true, map, depth, out var e) && !(e is Delegate)) na.SetValue(e, i);
						r = na;
						return true;
					}
			}
			var type = v.GetType();
			if (type.IsValueType) return true;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) nl.Add(Copy(x, true, map, depth, out var e) && !(e is Delegate) ? e : null);
				r = nl;
				return true;
			}
			// Beyond eight levels of nesting, a Serializable object is no longer copied: a
			// serialized field then shares the source's instance, and any other field keeps the
			// clone's own value.
			if ((type.Attributes & TypeAttributes.Serializable) != 0 && !(type.Namespace ?? "").StartsWith("System") && depth < 8)
			{
				var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				r = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType) && Copy(f.GetValue(v), true, map, depth + 1, out var e)) f.SetValue(r, e);
				return true;
			}
			return serialized;
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		// a component (or any) type by simple name (or full name) in every loaded assembly
		internal static Type FindType(string name, bool retried = false)
		{
			lock (s_Types)
			{
				if (s_Types.TryGetValue(name, out var hit)) return hit;
				Type found = null;
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (var t in types)
						if (t != null && (t.Name == name || t.FullName == name) && (found == null || typeof(Component).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(found)))
							found = t;
				}
				if (found != null) s_Types[name] = found;
				else if (!retried)
				{
					// an assembly that is referenced but not loaded yet (e.g. Plugins before its first use)
					var loaded = new HashSet<string>();
					foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(asm.GetName().Name);
					bool more = false;
					foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
						foreach (var r in asm.GetReferencedAssemblies())
							if (loaded.Add(r.Name) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft"))
								try { Assembly.Load(r); more = true; } catch (Exception) { }
					if (more) return FindType(name, true);
				}
				return found;
			}
		}
	}
}
