// Stand-in for UnityFramework's resource loader (headless): requests through WWW, cache with reference counts
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityFramework.Resource
{
	/// <summary>
	/// Every request answers on a later frame, from a hidden runner object. A URL ("file://", "http://")
	/// is used as it is, a plain path is read under the root given to Init. A failed request still
	/// answers: ReqText with "", the others with null. Loaded objects are cached per URL (so two
	/// requests for one bundle give one object) until ClearUnusedResourceObject drops those with no
	/// reference left.
	/// </summary>
	public static class UFResource
	{
		private static bool s_Debug;
		private static string s_Root = string.Empty;
		private static int s_ReqId;
		private static UFResourceRunner s_Runner;
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, List<Action<Object>>> s_Pending = new Dictionary<string, List<Action<Object>>>();
		private static readonly Dictionary<Object, int> s_Refs = new Dictionary<Object, int>();

		public static void SetDebug(bool debug)
		{
			s_Debug = debug;
		}

		public static void Init(string root)
		{
			s_Root = root ?? string.Empty;
		}

		public static void DeInit()
		{
			if (s_Runner) Object.Destroy(s_Runner.gameObject);
			s_Runner = null;
			s_Cache.Clear();
			s_Pending.Clear();
			s_Refs.Clear();
		}

		public static string ReqText(string url, Action<string> callback)
		{
			return Start(url, delegate(WWW www)
			{
				if (callback != null) callback(www.error == null ? www.text : string.Empty);
			});
		}

		public static string ReqTexture(string url, Action<Texture> callback)
		{
			return ReqObject(url, delegate(WWW www, string name)
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.name = name;
				return tex;
			}, delegate(Object obj) { if (callback != null) callback(obj as Texture); });
		}

		public static string ReqAudio(string url, Action<AudioClip> callback)
		{
			return ReqObject(url, delegate(WWW www, string name)
			{
				AudioClip clip = new AudioClip();
				clip.name = name;
				return clip;
			}, delegate(Object obj) { if (callback != null) callback(obj as AudioClip); });
		}

		/// <summary>
		/// A bundle whose text is an animation clip list (see tk2dSpriteAnimation) gives an object with
		/// that library; any other gives the asset bundle's main object, or a blank object named after it.
		/// </summary>
		public static string ReqGameObject(string url, Action<GameObject> callback)
		{
			return ReqObject(url, delegate(WWW www, string name)
			{
				if (tk2dSpriteAnimation.IsLibraryText(www.text)) return tk2dSpriteAnimation.LoadFromText(name, www.text).gameObject;
				GameObject main = www.assetBundle.mainAsset as GameObject;
				return main != null ? main : new GameObject(name);
			}, delegate(Object obj) { if (callback != null) callback(obj as GameObject); });
		}

		public static void AddResourceObjRef(Object obj)
		{
			int n;
			s_Refs.TryGetValue(obj, out n);
			s_Refs[obj] = n + 1;
		}

		public static void ReleaseResourceObjRef(Object obj)
		{
			int n;
			if (s_Refs.TryGetValue(obj, out n)) s_Refs[obj] = n - 1;
		}

		/// <summary>Destroys the cached objects that hold no reference and forgets them.</summary>
		public static void ClearUnusedResourceObject()
		{
			foreach (string url in new List<string>(s_Cache.Keys))
			{
				Object obj = s_Cache[url];
				int n;
				if (s_Refs.TryGetValue(obj, out n) && n > 0) continue;
				s_Cache.Remove(url);
				s_Refs.Remove(obj);
				if (obj) Object.Destroy(obj);
			}
		}

		private static string ReqObject(string url, Func<WWW, string, Object> build, Action<Object> callback)
		{
			UFResourceRunner runner = Runner;
			Object cached;
			if (s_Cache.TryGetValue(url, out cached) && cached)
			{
				runner.StartCoroutine(Later(cached, callback));
				return (++s_ReqId).ToString();
			}
			List<Action<Object>> waiting;
			if (s_Pending.TryGetValue(url, out waiting))
			{
				waiting.Add(callback);
				return (++s_ReqId).ToString();
			}
			s_Pending[url] = new List<Action<Object>> { callback };
			return Start(url, delegate(WWW www)
			{
				Object obj = null;
				if (www.error == null)
				{
					string file = url.Split('?')[0];
					obj = build(www, Path.GetFileNameWithoutExtension(file));
				}
				if (obj) s_Cache[url] = obj;
				List<Action<Object>> list = s_Pending[url];
				s_Pending.Remove(url);
				foreach (Action<Object> cb in list)
				{
					cb(obj);
				}
			});
		}

		private static string Start(string url, Action<WWW> done)
		{
			Runner.StartCoroutine(Load(url, done));
			return (++s_ReqId).ToString();
		}

		private static IEnumerator Load(string url, Action<WWW> done)
		{
			string full = url.Contains("://") ? url : s_Root.Length > 0 ? s_Root + url : "file://" + Path.GetFullPath(url);
			WWW www = new WWW(full);
			yield return www;
			if (www.error != null) Debug.LogWarning("UFResource " + full + " failed: " + www.error);
			else if (s_Debug) Debug.Log("UFResource " + full + " loaded");
			done(www);
		}

		private static IEnumerator Later(Object obj, Action<Object> callback)
		{
			yield return null;
			callback(obj);
		}

		private static UFResourceRunner Runner
		{
			get
			{
				if (!s_Runner)
				{
					// Loads that were running on a destroyed runner never finish.
					s_Pending.Clear();
					GameObject go = new GameObject("UFResource");
					Object.DontDestroyOnLoad(go);
					s_Runner = go.AddComponent<UFResourceRunner>();
				}
				return s_Runner;
			}
		}
	}

	/// <summary>Hidden object whose coroutines carry UFResource's requests.</summary>
	public class UFResourceRunner : MonoBehaviour
	{
	}
}
