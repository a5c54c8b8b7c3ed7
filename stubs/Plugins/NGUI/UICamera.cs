// Stand-in for NGUI (headless): UICamera, the touch state and the input the start drives (press, click, screen listing)
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>Touch being processed; a receiver may change its clickNotification to cancel the click.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	const float ClickDragThreshold = 10f;

	/// <summary>Presses (true) or releases (false) the object: OnPress to every receiver on it.</summary>
	public static bool Press(GameObject go, bool pressed)
	{
		if (!NGUITools.GetActive(go)) return false;
		if (pressed || currentTouch.pressed != go)
			currentTouch = new MouseOrTouch { current = go, pressed = go };
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Press, release and click, as a tap: OnPress(true), OnPress(false), then OnClick unless a receiver
	/// cancelled it (clickNotification None, or BasedOnDelta after a drag).</summary>
	public static bool Click(GameObject go)
	{
		if (!Press(go, true)) return false;
		MouseOrTouch touch = currentTouch;
		if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		bool click = touch.clickNotification == ClickNotification.Always ||
			touch.clickNotification == ClickNotification.BasedOnDelta && touch.totalDelta.magnitude < ClickDragThreshold;
		if (click && NGUITools.GetActive(go)) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		touch.pressed = null;
		return true;
	}

	#region screen listing
	/// <summary>One line per active widget or touchable object, in hierarchy order: indented path, then
	/// label "text", sprite name (and fill), texture name, input "text", slider value, a figure's clip, a floating
	/// text, the sound played, and [click] for a touchable object.</summary>
	public static string DumpScreen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Roots())
			Dump(root.transform, root.name, 0, sb);
		return sb.ToString();
	}

	static void Dump(Transform t, string path, int level, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf) return;
		string desc = Describe(t.gameObject);
		if (desc.Length > 0) sb.Append(' ', level * 2).Append(path).Append(desc).Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			Dump(c, path + "/" + c.name, level + 1, sb);
		}
	}

	static string Describe(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		foreach (UIWidget w in go.GetComponents<UIWidget>())
		{
			if (!w.enabled || w.color.a <= 0f) continue;
			if (w is UILabel) sb.Append(" label \"").Append(Escape(((UILabel)w).text)).Append('"');
			else if (w is UISprite)
			{
				UISprite sprite = (UISprite)w;
				sb.Append(" sprite ").Append(sprite.spriteName);
				if (sprite.type == UISprite.Type.Filled) sb.Append(" fill ").Append(Number(sprite.fillAmount));
			}
			else if (w is UITexture)
			{
				Texture tex = ((UITexture)w).mainTexture;
				sb.Append(" texture");
				if (tex != null) sb.Append(' ').Append(tex.name);
			}
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) sb.Append(" input \"").Append(Escape(input.text)).Append('"');
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) sb.Append(" slider ").Append(slider.sliderValue.ToString("0.##", CultureInfo.InvariantCulture));
		// the battle layer (2D Toolkit): a figure's clip, a floating text
		tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
		if (animator != null && animator.CurrentClip != null) sb.Append(" anim ").Append(animator.CurrentClip.name);
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		if (mesh != null) sb.Append(" text \"").Append(Escape(mesh.text)).Append('"');
		// sound: a source's clip while it plays (or is muted), then the one-shots played since the last listing
		foreach (AudioSource a in go.GetComponents<AudioSource>())
		{
			StringBuilder played = new StringBuilder();
			if (a.clip != null && (a.isPlaying || !a.enabled)) played.Append(' ').Append(a.clip.name).Append(" volume ").Append(Number(a.volume));
			foreach (KeyValuePair<string, float> shot in a.oneShots) played.Append(" once ").Append(shot.Key).Append(" volume ").Append(Number(shot.Value));
			a.oneShots.Clear();
			if (!a.enabled) played.Append(" muted");
			if (played.Length > 0) sb.Append(" audio").Append(played);
		}
		if (IsTouchable(go)) sb.Append(" [click]");
		return sb.ToString();
	}

	static string Number(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Escape(string s)
	{
		return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n");
	}

	/// <summary>A collider, or a component that takes OnClick or OnPress.</summary>
	static bool IsTouchable(GameObject go)
	{
		if (go.GetComponent<BoxCollider>() != null) return true;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			for (System.Type type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				if (type.GetMethod("OnClick", flags) != null || type.GetMethod("OnPress", flags) != null) return true;
			}
		}
		return false;
	}

	/// <summary>The active object at this '/'-joined path from a root, else the only active object whose
	/// path ends with it; null when none or several match.</summary>
	public static GameObject FindByPath(string path)
	{
		path = path.Trim('/');
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject root in Roots())
		{
			GameObject exact = Collect(root.transform, root.name, path, found);
			if (exact != null) return exact;
		}
		return found.Count == 1 ? found[0] : null;
	}

	static GameObject Collect(Transform t, string full, string path, List<GameObject> found)
	{
		if (!t.gameObject.activeSelf) return null;
		if (full == path) return t.gameObject;
		if (full.EndsWith("/" + path)) found.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			GameObject exact = Collect(c, full + "/" + c.name, path, found);
			if (exact != null) return exact;
		}
		return null;
	}

	static IEnumerable<GameObject> Roots()
	{
		return GameObject.GetRootObjects();
	}
	#endregion
}
