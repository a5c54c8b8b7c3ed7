// Stand-in for the Unity engine (headless): Resources.Load of view text files (.prefab) and text assets
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		/// <summary>
		/// Unity loads assets built into the player, but this stub reads loose files under
		/// Application.dataPath/Resources: a .prefab is parsed as a text view by ViewFile, and the
		/// first other file with that name that is not .meta becomes a TextAsset of its raw bytes,
		/// whatever its extension.
		/// </summary>
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = LoadAsset(path);
			if (o is GameObject go && systemTypeInstance != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return o != null && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(o)) ? o : null;
		}
		/// <summary>
		/// This does nothing here and returns void, while Unity frees assets that are no longer
		/// referenced and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		/// <summary>
		/// This is empty in this stub, while Unity unloads the given asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void Reset() => s_Loaded.Clear();

		static Object LoadAsset(string path)
		{
			if (s_Loaded.TryGetValue(path, out var hit) && hit) return hit;
			string basePath = Path.Combine(Application.dataPath, "Resources", path);
			Object o = null;
			if (File.Exists(basePath + ".prefab")) o = ViewFile.Load(basePath + ".prefab");
			else
			{
				var dir = Path.GetDirectoryName(basePath);
				if (Directory.Exists(dir))
					foreach (var f in Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*"))
					{
						var ext = Path.GetExtension(f).ToLowerInvariant();
						if (ext == ".meta" || Path.GetFileNameWithoutExtension(f) != Path.GetFileName(basePath)) continue;
						// A .png or .jpg gives a blank 2x2 Texture2D, unlike Unity, which loads
						// the image's pixels.
						if (ext == ".png" || ext == ".jpg") o = new Texture2D(2, 2);
						else o = new TextAsset(File.ReadAllBytes(f));
						break;
					}
			}
			if (o == null) return null;
			if (!(o is GameObject)) o.name = Path.GetFileName(basePath);
			s_Loaded[path] = o;
			return o;
		}
	}

	// the view text format: "Name[!] : Type field=value Type2 ..." a line, two spaces a level
	internal static class ViewFile
	{
		internal static GameObject Load(string file)
		{
			GameObject root = null;
			var stack = new List<GameObject>();
			var comps = new List<Component>();
			int lineNo = 0;
			foreach (var raw in File.ReadAllLines(file))
			{
				lineNo++;
				var line = raw.TrimEnd();
				var trimmed = line.TrimStart(' ');
				if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
				int level = (line.Length - trimmed.Length) / 2;
				int colon = trimmed.IndexOf(" :");
				string name = (colon >= 0 ? trimmed.Substring(0, colon) : trimmed.TrimEnd(':')).Trim();
				bool inactive = name.EndsWith("!");
				if (inactive) name = name.Substring(0, name.Length - 1);
				var go = new GameObject(name, true);
				go.m_ActiveSelf = !inactive;
				if (level == 0 || stack.Count == 0)
				{
					if (root != null) { Debug.LogError(file + ":" + lineNo + ": a view has one root object"); continue; }
					root = go;
				}
				else
				{
					var parent = stack[Math.Min(level, stack.Count) - 1];
					go.transform.m_Parent = parent.transform;
					parent.transform.m_Children.Add(go.transform);
				}
				if (stack.Count > level) stack.RemoveRange(level, stack.Count - level);
				stack.Add(go);

				Component current = null;
				foreach (var tok in Tokens(colon >= 0 ? trimmed.Substring(colon + 2) : ""))
				{
					int eq = tok.IndexOf('=');
					if (eq < 0)
					{
						var type = Cloner.FindType(tok);
						if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError(file + ":" + lineNo + ": no component type " + tok); current = null; continue; }
						current = type == typeof(Transform) ? go.transform : go.AddComponent(type);
						if (current != null && !comps.Contains(current)) comps.Add(current);
					}
					else if (current == null) Debug.LogError(file + ":" + lineNo + ": " + tok + " has no component");
					else SetValue(current, tok.Substring(0, eq), tok.Substring(eq + 1), file + ":" + lineNo);
				}
			}
			foreach (var c in comps) Bind(c);
			return root;
		}

		// space separated, "double quoted" values may hold spaces (\" and \n inside)
		static IEnumerable<string> Tokens(string s)
		{
			var sb = new System.Text.StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (quoted)
				{
					if (c == '\\' && i + 1 < s.Length) { char n = s[++i]; sb.Append(n == 'n' ? '\n' : n); }
					else if (c == '"') quoted = false;
					else sb.Append(c);
				}
				else if (c == '"') { quoted = true; any = true; }
				else if (c == ' ') { if (any || sb.Length > 0) yield return sb.ToString(); sb.Clear(); any = false; }
				else sb.Append(c);
			}
			if (any || sb.Length > 0) yield return sb.ToString();
		}

		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void SetValue(Component c, string member, string text, string where)
		{
			for (var t = c.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(member, Inst | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly) { if (Parse(text, f.FieldType, out var v)) f.SetValue(c, v); else Bad(); return; }
				var p = t.GetProperty(member, Inst | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { if (Parse(text, p.PropertyType, out var v)) p.SetValue(c, v); else Bad(); return; }
			}
			Debug.LogError(where + ": " + c.GetType().Name + " has no field " + member);
			void Bad() => Debug.LogError(where + ": can't read " + member + "=" + text);
		}

		internal static bool Parse(string s, Type t, out object v)
		{
			v = null;
			var inv = CultureInfo.InvariantCulture;
			float[] F()
			{
				var p = s.Split(',');
				return Array.ConvertAll(p, x => float.Parse(x.Trim(), inv));
			}
			try
			{
				if (t == typeof(string)) v = s;
				else if (t == typeof(int)) v = int.Parse(s, inv);
				else if (t == typeof(long)) v = long.Parse(s, inv);
				else if (t == typeof(float)) v = float.Parse(s, inv);
				else if (t == typeof(double)) v = double.Parse(s, inv);
				else if (t == typeof(bool)) v = s == "1" || bool.Parse(s);
				else if (t.IsEnum) v = Enum.Parse(t, s, true);
				else if (t == typeof(Vector2)) { var a = F(); v = new Vector2(a[0], a[1]); }
				else if (t == typeof(Vector3)) { var a = F(); v = new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0); }
				else if (t == typeof(Vector4)) { var a = F(); v = new Vector4(a[0], a[1], a[2], a[3]); }
				else if (t == typeof(Rect)) { var a = F(); v = new Rect(a[0], a[1], a[2], a[3]); }
				else if (t == typeof(Color)) { var a = F(); v = new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1); }
				else if (t.IsArray && t.GetElementType() != null && (t.GetElementType().IsPrimitive || t.GetElementType() == typeof(string)))
				{
					var parts = s.Length == 0 ? new string[0] : s.Split(',');
					var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
					for (int i = 0; i < parts.Length; i++)
					{
						if (!Parse(parts[i].Trim(), t.GetElementType(), out var e)) return false;
						arr.SetValue(e, i);
					}
					v = arr;
				}
				else return false;
				return true;
			}
			catch (Exception) { return false; }
		}

		// NGUIRefInfo convention: field <RefName><Suffix> takes the descendant named <RefName>
		static void Bind(Component c)
		{
			var below = c.gameObject.Descendants(false);
			// nearest first
			below.Sort((a, b) => Depth(a).CompareTo(Depth(b)));
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					var ft = f.FieldType;
					bool isArray = ft.IsArray && IsRef(ft.GetElementType());
					if (!isArray && !IsRef(ft)) continue;
					var cur = f.GetValue(c);
					bool has = cur is Object co ? (bool)co : cur is Array ca ? ca.Length > 0 : cur != null;
					if (has) continue;
					for (int len = f.Name.Length; len > 0; len--)
					{
						string n = f.Name.Substring(0, len);
						object v = isArray ? BindArray(below, n, ft.GetElementType()) : Pick(below.Find(g => g.name == n), ft);
						if (v != null) { f.SetValue(c, v); break; }
					}
				}
		}
		static int Depth(GameObject g) { int d = 0; for (var t = g.transform; t.m_Parent != null; t = t.m_Parent) d++; return d; }
		static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		static object Pick(GameObject g, Type t) => g == null ? null : t == typeof(GameObject) ? g : (object)g.GetComponent(t);
		static Array BindArray(List<GameObject> below, string n, Type et)
		{
			var items = new List<object>();
			for (int i = 0; ; i++)
			{
				var v = Pick(below.Find(g => g.name == n + i), et);
				if (v == null) break;
				items.Add(v);
			}
			if (items.Count == 0) return null;
			var a = Array.CreateInstance(et, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
	}
}
