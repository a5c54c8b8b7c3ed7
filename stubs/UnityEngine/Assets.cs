// Stand-in for the Unity engine (headless): placeholder assets and components that only keep their values
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	// blank: every pixel is clear
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Pixels are not stored: GetPixel always gives clear and SetPixel is ignored, and
		/// LoadImage reports success without decoding the data or resizing, where Unity decodes PNG
		/// or JPG bytes and takes their size.
		/// </summary>
		public Color GetPixel(int x, int y) => Color.clear;
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
		public bool LoadImage(byte[] data) => true;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_Shaders)
			{
				if (!s_Shaders.TryGetValue(name, out var s) || !s) s_Shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		public Shader shader;
		public int renderQueue;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			// Textures, colors and floats are copied, but texture offsets, scales and renderQueue
			// are not, where Unity's copy keeps every property.
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
			foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
		}

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public void SetTexture(string n, Texture t) => m_Textures[n] = t;
		public Texture GetTexture(string n) => m_Textures.TryGetValue(n, out var t) ? t : null;
		/// <summary>
		/// This is true only for names set earlier on this material, where Unity answers from the
		/// shader's property list.
		/// </summary>
		public bool HasProperty(string n) => m_Textures.ContainsKey(n) || m_Colors.ContainsKey(n) || m_Floats.ContainsKey(n);
		public void SetTextureOffset(string n, Vector2 v) => m_Offsets[n] = v;
		public Vector2 GetTextureOffset(string n) => m_Offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
		public void SetTextureScale(string n, Vector2 v) => m_Scales[n] = v;
		public Vector2 GetTextureScale(string n) => m_Scales.TryGetValue(n, out var v) ? v : Vector2.one;
		public void SetColor(string n, Color c) => m_Colors[n] = c;
		public Color GetColor(string n) => m_Colors.TryGetValue(n, out var c) ? c : Color.white;
		public void SetFloat(string n, float f) => m_Floats[n] = f;
		public float GetFloat(string n) => m_Floats.TryGetValue(n, out var f) ? f : 0;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
		public void RecalculateBounds() { }
		/// <summary>
		/// Only vertices and triangles are merged: uv and colors are left unchanged and
		/// mergeSubMeshes is ignored, where Unity combines these as well.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var verts = new List<Vector3>(); var tris = new List<int>();
			foreach (var ci in combine)
			{
				if (ci.mesh == null) continue;
				int at = verts.Count;
				foreach (var v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint(v) : v);
				foreach (var t in ci.mesh.triangles) tris.Add(t + at);
			}
			vertices = verts.ToArray();
			triangles = tris.ToArray();
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled = true;
		public int sortingOrder;
		public Material sharedMaterial { get => m_Material; set => m_Material = value; }
		public Material material
		{
			// Unity's material getter hands out a per-renderer copy of the shared material; here
			// it returns the same object as sharedMaterial, creating one only when none is set.
			get { if (m_Material == null) m_Material = new Material(Shader.Find("Diffuse")); return m_Material; }
			set => m_Material = value;
		}
		/// <summary>
		/// The renderer holds a single material, so this gives at most one, and the setter keeps
		/// only the first element, where Unity keeps the whole array.
		/// </summary>
		public Material[] sharedMaterials { get => m_Material == null ? new Material[0] : new[] { m_Material }; set => m_Material = value.Length > 0 ? value[0] : null; }
		public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public bool orthographic = true;
		public float orthographicSize = 1;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f, farClipPlane = 1000;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);

		// the first enabled camera on an active object
		public static Camera main
		{
			get
			{
				// Unity returns the first enabled camera tagged MainCamera; this stub ignores tags
				// and takes any enabled camera.
				foreach (var go in Player.s_Objects.ToArray())
					if (go.activeInHierarchy)
						foreach (var c in go.m_Components)
							if (c is Camera cam && cam.enabled && !cam.m_Destroyed) return cam;
				return null;
			}
		}
		public static Camera current => main;
		public static Camera[] allCameras => Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o);
		public float aspect => pixelWidth / (float)pixelHeight;
		public float pixelWidth => Screen.width * rect.width;
		public float pixelHeight => Screen.height * rect.height;

		// orthographic: world units of orthographicSize span half the screen height, pixels from the bottom-left
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			// The orthographic flag and fieldOfView are ignored, so every camera maps points as an
			// orthographic one, where Unity applies a perspective projection when orthographic is
			// false.
			var l = transform.InverseTransformPoint(p);
			float unit = pixelHeight / (2 * orthographicSize);
			return new Vector3(l.x * unit + pixelWidth / 2, l.y * unit + pixelHeight / 2, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = pixelHeight / (2 * orthographicSize);
			return transform.TransformPoint(new Vector3((p.x - pixelWidth / 2) / unit, (p.y - pixelHeight / 2) / unit, p.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
		public void Render() { }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		AudioClip m_Clip;
		// another clip stops the one playing, as in the engine
		public AudioClip clip { get => m_Clip; set { if (value != m_Clip) m_Playing = false; m_Clip = value; } }
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		/// <summary>
		/// No time passes, so a clip counts as playing until Stop, Pause or a new clip, even
		/// without loop, where Unity stops at the clip's end.
		/// </summary>
		public bool isPlaying => m_Playing && enabled && gameObject.activeInHierarchy && clip != null;
		public void Play() => m_Playing = true;
		public void Stop() => m_Playing = false;
		public void Pause() => m_Playing = false;
		/// <summary>The one-shots played (clip name, volume scale) since the screen listing took them.</summary>
		public readonly List<KeyValuePair<string, float>> oneShots = new List<KeyValuePair<string, float>>();
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		public void PlayOneShot(AudioClip c, float volumeScale) => oneShots.Add(new KeyValuePair<string, float>(c.name, volumeScale));
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public class AnimationClip : Object
	{
		public float length;
	}
	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1;
		public float time;
		public bool enabled;
	}
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public AnimationState this[string name]
		{
			get
			{
				if (!m_States.TryGetValue(name, out var s) && clip != null && clip.name == name)
					m_States[name] = s = new AnimationState { clip = clip, name = name };
				return s;
			}
		}
		public void AddClip(AnimationClip c, string name) => m_States[name] = new AnimationState { clip = c, name = name };
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) { var s = this[name]; if (s != null) s.enabled = true; return s != null; }
		public void Stop() { foreach (var s in m_States.Values) s.enabled = false; }
		public bool isPlaying { get { foreach (var s in m_States.Values) if (s.enabled) return true; return false; } }
		public System.Collections.IEnumerator GetEnumerator() => m_States.Values.GetEnumerator();
	}

	public class ParticleSystem : Component
	{
		bool m_Playing = true, m_Paused;
		public bool isPlaying => m_Playing && !m_Paused;
		public bool isPaused => m_Paused;
		public bool loop = true;
		public float playbackSpeed = 1;
		public void Play() => Play(true);
		public void Play(bool withChildren) { Each(withChildren, p => { p.m_Playing = true; p.m_Paused = false; }); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { Each(withChildren, p => p.m_Paused = true); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { Each(withChildren, p => { p.m_Playing = false; p.m_Paused = false; }); }
		public void Clear(bool withChildren = true) { }
		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (!withChildren) { a(this); return; }
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
	}

	public class Font : Object
	{
		public Material material;
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public class AssetBundle : Object
	{
		internal readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
		public Object mainAsset { get; internal set; }
		public Object Load(string name) => m_Assets.TryGetValue(name, out var o) ? o : null;
		public Object Load(string name, Type type) => Load(name);
		public T LoadAsset<T>(string name) where T : Object => Load(name) as T;
		public bool Contains(string name) => m_Assets.ContainsKey(name);
		public void Unload(bool unloadAllLoadedObjects) => Destroy(this);
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}
}
