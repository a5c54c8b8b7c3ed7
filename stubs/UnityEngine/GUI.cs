// Stand-in for the Unity engine (headless): IMGUI (GUI, GUILayout) recording the controls drawn in OnGUI
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public Texture image;
		public string tooltip;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(Texture image) { this.image = image; }
		public static GUIContent none => new GUIContent("");
	}

	public class GUIStyle
	{
		public int fontSize;
		public Font font;
		public bool wordWrap;
		public TextAnchor alignment;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; font = other.font; wordWrap = other.wordWrap; alignment = other.alignment; } }
		public static GUIStyle none => new GUIStyle();
	}
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal readonly string m_Kind;
		internal readonly float m_Value;
		internal GUILayoutOption(string kind, float value) { m_Kind = kind; m_Value = value; }
	}

	public static class GUI
	{
		struct Control { public string Kind, Label, Text; public bool On; }

		static List<Control> s_Drawing = new List<Control>();
		static List<Control> s_Last = new List<Control>();
		static readonly HashSet<string> s_Presses = new HashSet<string>();
		static readonly Dictionary<string, string> s_Fills = new Dictionary<string, string>();
		static string s_LastLabel;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static GUISkin skin = new GUISkin();
		public static bool changed;

		// the controls the last OnGUI pass drew, one a line
		public static string Dump()
		{
			var sb = new StringBuilder();
			foreach (var c in s_Last)
				switch (c.Kind)
				{
					case "Toggle": sb.Append("[GUI] Toggle ").Append(c.On ? "[x] " : "[ ] ").Append(c.Label).Append('\n'); break;
					case "TextField": sb.Append("[GUI] TextField ").Append(c.Label == null ? "" : c.Label + " ").Append('"').Append(c.Text).Append("\"\n"); break;
					default: sb.Append("[GUI] ").Append(c.Kind).Append(' ').Append(c.Label).Append('\n'); break;
				}
			return sb.ToString();
		}
		// the next OnGUI's Button (or Toggle) with this label is pressed once
		public static void Press(string label) { lock (s_Presses) s_Presses.Add(label); }
		// the next OnGUI's TextField after this label (or whose text is this) gets the text
		public static void Fill(string label, string text) { lock (s_Fills) s_Fills[label] = text; }

		internal static void BeginFrame() { s_Drawing = new List<Control>(); s_LastLabel = null; }
		internal static void EndFrame()
		{
			s_Last = s_Drawing;
			lock (s_Presses) s_Presses.Clear();
			lock (s_Fills) s_Fills.Clear();
		}
		internal static void Reset() { s_Drawing = new List<Control>(); s_Last = new List<Control>(); s_Presses.Clear(); s_Fills.Clear(); }

		internal static void DoLabel(string text)
		{
			s_Drawing.Add(new Control { Kind = "Label", Label = text });
			s_LastLabel = text;
		}
		internal static bool DoButton(string text)
		{
			s_Drawing.Add(new Control { Kind = "Button", Label = text });
			lock (s_Presses) return text != null && s_Presses.Remove(text);
		}
		internal static string DoTextField(string text)
		{
			string label = s_LastLabel;
			lock (s_Fills)
			{
				if (label != null && s_Fills.TryGetValue(label, out var v)) { s_Fills.Remove(label); text = v; changed = true; }
				else if (text != null && s_Fills.TryGetValue(text, out v)) { s_Fills.Remove(text); text = v; changed = true; }
			}
			s_Drawing.Add(new Control { Kind = "TextField", Label = label, Text = text });
			s_LastLabel = null;
			return text;
		}
		internal static bool DoToggle(bool value, string text)
		{
			lock (s_Presses) if (text != null && s_Presses.Remove(text)) { value = !value; changed = true; }
			s_Drawing.Add(new Control { Kind = "Toggle", Label = text, On = value });
			return value;
		}
		/// <summary>
		/// Null or empty text leaves no record here, while Unity still draws the box background
		/// with no text.
		/// </summary>
		internal static void DoBox(string text) { if (!string.IsNullOrEmpty(text)) s_Drawing.Add(new Control { Kind = "Box", Label = text }); }

		/// <summary>
		/// Every GUI and GUILayout overload in this stub drops its Rect, style and layout options.
		/// Nothing is drawn or laid out; only the control's kind and text are recorded. Unity
		/// renders the control in that area.
		/// </summary>
		public static void Label(Rect position, string text) => DoLabel(text);
		public static void Label(Rect position, string text, GUIStyle style) => DoLabel(text);
		public static void Label(Rect position, GUIContent content) => DoLabel(content.text);
		public static bool Button(Rect position, string text) => DoButton(text);
		public static bool Button(Rect position, string text, GUIStyle style) => DoButton(text);
		public static bool Button(Rect position, GUIContent content) => DoButton(content.text);
		public static string TextField(Rect position, string text) => DoTextField(text);
		/// <summary>
		/// maxLength is ignored, so a filled text longer than it comes back whole, while Unity caps
		/// the field at that many characters.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength) => DoTextField(text);
		public static bool Toggle(Rect position, bool value, string text) => DoToggle(value, text);
		public static void Box(Rect position, string text) => DoBox(text);
		/// <summary>
		/// Draws nothing and records nothing, while Unity draws the texture in the rect.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) => new GUILayoutOption("Width", w);
		public static GUILayoutOption Height(float h) => new GUILayoutOption("Height", h);
		public static GUILayoutOption MinWidth(float w) => new GUILayoutOption("MinWidth", w);
		public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption("MaxWidth", w);
		public static GUILayoutOption ExpandWidth(bool e) => new GUILayoutOption("ExpandWidth", e ? 1 : 0);

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) => GUI.DoBox(text);
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Returns the given position unchanged, since nothing scrolls here, while Unity returns
		/// the position after any user scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) => GUI.DoLabel(text);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.DoLabel(text);
		public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.DoLabel(content.text);
		public static void Box(string text, params GUILayoutOption[] options) => GUI.DoBox(text);
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.DoButton(text);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.DoButton(text);
		public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.DoButton(content.text);
		public static string TextField(string text, params GUILayoutOption[] options) => GUI.DoTextField(text);
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUI.DoTextField(text);
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.DoToggle(value, text);
	}
}
