/*
 * Keeps static caches, keyed by bundle name, of assets loaded through UFResource: sprite
 * animations, sprite collections, FX prefabs, textures, atlases and preloaded animation objects.
 * Each Req method answers from its cache at once, or requests the bundle from a ResPathManager
 * path and calls back when it arrives. A loaded asset is registered once and takes a reference
 * with AddResourceObjRef. The Release methods give those references back and clear the matching
 * caches; ReleaseAllResource clears all six and also the sm2d and tk2d managers. A missing bundle
 * is logged, and its callback is not called.
 */
using dalmetor;
using System.Collections.Generic;
using UnityEngine;

public class ResManager
{
	public delegate void OnReqAtlas(UIAtlas atlas);

	public delegate void OnReqFXGameObjectAnimation(GameObject obj);

	public delegate void OnReqSpriteAnimation(tk2dSpriteAnimation spAnim);

	public delegate void OnReqSpriteCollection(tk2dSpriteCollection spColl);

	public delegate void OnReqTexture(Texture tex);

	/// <summary>
	/// Shared by ReqSpriteAnimation and ReqFXAnimation, so one bundle name loaded from the
	/// animation path and from the FX path shares a single entry, whichever arrived first.
	/// </summary>
	private static Dictionary<string, tk2dSpriteAnimation> m_animResDic = new Dictionary<string, tk2dSpriteAnimation>();

	private static Dictionary<string, tk2dSpriteCollection> m_spColResDic = new Dictionary<string, tk2dSpriteCollection>();

	/// <summary>
	/// Holds the loaded prefabs themselves, deactivated on registration; ResCollection instantiates
	/// copies of them.
	/// </summary>
	private static Dictionary<string, GameObject> m_fxObjResDic = new Dictionary<string, GameObject>();

	private static Dictionary<string, Texture> m_texResPreLoadedDic = new Dictionary<string, Texture>();

	private static Dictionary<string, UIAtlas> m_atlasResDic = new Dictionary<string, UIAtlas>();

	private static Dictionary<string, GameObject> m_preLoadedAniObjResDic = new Dictionary<string, GameObject>();

	/// <summary>
	/// Two calls for the same uncached name made before the first load returns each start a
	/// request, and registration keeps only the first result.
	/// </summary>
	public static void ReqSpriteAnimation(string bundleName, OnReqSpriteAnimation callback)
	{
		if (m_animResDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback(m_animResDic[bundleName]);
			}
		}
		else
		{
			UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.Animation_Path, bundleName + ".bundle"), delegate(GameObject obj)
			{
				if (obj == null)
				{
					Debug.LogError("Invalid Resource:" + bundleName);
				}
				else
				{
					// A bundle without a tk2dSpriteAnimation yields null here: it is not cached,
					// but the callback still receives null.
					tk2dSpriteAnimation component = obj.GetComponent<tk2dSpriteAnimation>();
					RegisterAnimation(bundleName, component);
					if (callback != null)
					{
						callback(component);
					}
				}
			});
		}
	}

	public static void ReqFXGameObjectAnimation(string bundleName, OnReqFXGameObjectAnimation callback)
	{
		if (m_fxObjResDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback(m_fxObjResDic[bundleName]);
			}
		}
		else
		{
			UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.FXPath, bundleName + ".bundle"), delegate(GameObject obj)
			{
				if (obj == null)
				{
					Debug.LogError("Invalid Resource:" + bundleName);
				}
				else
				{
					RegisterFxGameObject(bundleName, obj);
					if (callback != null)
					{
						callback(obj);
					}
				}
			});
		}
	}

	/// <summary>
	/// Same as ReqSpriteAnimation but loads from the FX path, and it uses the shared animation
	/// cache.
	/// </summary>
	public static void ReqFXAnimation(string bundleName, OnReqSpriteAnimation callback)
	{
		if (m_animResDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback(m_animResDic[bundleName]);
			}
		}
		else
		{
			UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.FXPath, bundleName + ".bundle"), delegate(GameObject obj)
			{
				if (obj == null)
				{
					Debug.LogError("Invalid Resource:" + bundleName);
				}
				else
				{
					tk2dSpriteAnimation component = obj.GetComponent<tk2dSpriteAnimation>();
					RegisterAnimation(bundleName, component);
					if (callback != null)
					{
						callback(component);
					}
				}
			});
		}
	}

	/// <summary>
	/// Returns UFResource's request handle, or "-1" when the answer came from the cache and no
	/// request was made.
	/// </summary>
	public static string ReqSpriteCollection(string bundleName, OnReqSpriteCollection callback)
	{
		if (m_spColResDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback(m_spColResDic[bundleName]);
			}
			return "-1";
		}
		return UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.SpriteCollectionPath, bundleName + ".bundle"), delegate(GameObject obj)
		{
			if (obj == null)
			{
				Debug.LogError("Invalid Resource:" + bundleName);
			}
			else
			{
				tk2dSpriteCollection component = obj.GetComponent<tk2dSpriteCollection>();
				RegisterSpriteCollection(bundleName, component);
				if (callback != null)
				{
					callback(component);
				}
			}
		});
	}

	public static string ReqPreLoadedTexture(string bundleName, OnReqTexture callback)
	{
		if (m_texResPreLoadedDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback(m_texResPreLoadedDic[bundleName]);
			}
			return "-1";
		}
		return UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, bundleName + ".bundle"), delegate(Texture tex)
		{
			if (tex == null)
			{
				Debug.LogError("Invalid Resource:" + bundleName);
			}
			else
			{
				RegisterPreLoadedTexture(bundleName, tex);
				if (callback != null)
				{
					callback(tex);
				}
			}
		});
	}

	/// <summary>
	/// Atlases are read from the texture path. A bundle whose object has no UIAtlas is logged like
	/// a missing one and is not cached.
	/// </summary>
	public static string ReqAtlas(string bundleName, OnReqAtlas callback)
	{
		if (m_atlasResDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback(m_atlasResDic[bundleName]);
			}
			return "-1";
		}
		return UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.TexturePath, bundleName + ".bundle"), delegate(GameObject gObj)
		{
			if (gObj == null)
			{
				Debug.LogError("Invalid Resource:" + bundleName);
			}
			else
			{
				UIAtlas component = gObj.GetComponent<UIAtlas>();
				if (component == null)
				{
					Debug.LogError("Invalid Resource:" + bundleName);
				}
				else
				{
					RegisterAtlas(bundleName, component);
					if (callback != null)
					{
						callback(component);
					}
				}
			}
		});
	}

	/// <summary>
	/// Only makes sure the object is cached; the callback gets no argument, and the object stays in
	/// m_preLoadedAniObjResDic until a release method runs.
	/// </summary>
	public static void ReqPreLoadedAnimation(string bundleName, System.Action callback)
	{
		if (m_preLoadedAniObjResDic.ContainsKey(bundleName))
		{
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.Animation_Path, bundleName + ".bundle"), delegate(GameObject obj)
			{
				if (obj == null)
				{
					Debug.LogError("Invalid Resource:" + bundleName);
				}
				else
				{
					RegisterPreLoadedGameObject(bundleName, obj);
					if (callback != null)
					{
						callback();
					}
				}
			});
		}
	}

	/// <summary>
	/// Each cache is walked before it is cleared, so every reference taken in a Register method is
	/// returned once.
	/// </summary>
	public static void ReleaseAllResource()
	{
		foreach (tk2dSpriteCollection value in m_spColResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(value.gameObject);
		}
		m_spColResDic.Clear();
		foreach (tk2dSpriteAnimation anim in m_animResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(anim.gameObject);
		}
		m_animResDic.Clear();
		foreach (GameObject fxObj in m_fxObjResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(fxObj);
		}
		m_fxObjResDic.Clear();
		foreach (Texture tex in m_texResPreLoadedDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(tex);
		}
		m_texResPreLoadedDic.Clear();
		foreach (UIAtlas atlas in m_atlasResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(atlas.gameObject);
		}
		m_atlasResDic.Clear();
		foreach (GameObject aniObj in m_preLoadedAniObjResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(aniObj);
		}
		m_preLoadedAniObjResDic.Clear();
		sm2dResManager.ReleaseAllResource();
		tk2dResManager.ReleaseAllResource();
	}

	/// <summary>
	/// Leaves the other caches alone, and unlike ReleasePreLoadedRes it does not unload unused
	/// assets.
	/// </summary>
	public static void ReleasePreLoadedTexture()
	{
		foreach (Texture value in m_texResPreLoadedDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(value);
		}
		m_texResPreLoadedDic.Clear();
	}

	/// <summary>
	/// After the references are dropped, unused UFResource objects and Unity assets are unloaded
	/// right away.
	/// </summary>
	public static void ReleaseAtlas()
	{
		foreach (UIAtlas value in m_atlasResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(value.gameObject);
		}
		m_atlasResDic.Clear();
		UnityFramework.Resource.UFResource.ClearUnusedResourceObject();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Each object is also handed to sm2dResManager.ReleaseAniRes before the cache is cleared.
	/// </summary>
	public static void ReleasePreLoadedAniObj()
	{
		foreach (GameObject value in m_preLoadedAniObjResDic.Values)
		{
			UnityFramework.Resource.UFResource.ReleaseResourceObjRef(value);
			sm2dResManager.ReleaseAniRes(value);
		}
		m_preLoadedAniObjResDic.Clear();
	}

	/// <summary>
	/// Both preloaded caches are released first, so their assets are already unreferenced when the
	/// unused-object sweep and UnloadUnusedAssets run.
	/// </summary>
	public static void ReleasePreLoadedRes()
	{
		ReleasePreLoadedTexture();
		ReleasePreLoadedAniObj();
		UnityFramework.Resource.UFResource.ClearUnusedResourceObject();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Skipping names already present keeps exactly one reference per cached entry, which matches
	/// the single release each entry gets in the Release methods.
	/// </summary>
	private static void RegisterAnimation(string bundleName, tk2dSpriteAnimation anim)
	{
		if (anim != null && !m_animResDic.ContainsKey(bundleName))
		{
			UnityFramework.Resource.UFResource.AddResourceObjRef(anim.gameObject);
			m_animResDic.Add(bundleName, anim);
		}
	}

	private static void RegisterSpriteCollection(string bundleName, tk2dSpriteCollection spColl)
	{
		if (!m_spColResDic.ContainsKey(bundleName))
		{
			UnityFramework.Resource.UFResource.AddResourceObjRef(spColl.gameObject);
			m_spColResDic.Add(bundleName, spColl);
		}
	}

	private static void RegisterFxGameObject(string bundleName, GameObject obj)
	{
		if (!m_fxObjResDic.ContainsKey(bundleName))
		{
			// Deactivated so the cached object itself does not appear or run in the scene.
			NGUITools.SetActive(obj, false);
			UnityFramework.Resource.UFResource.AddResourceObjRef(obj);
			m_fxObjResDic.Add(bundleName, obj);
		}
	}

	private static void RegisterPreLoadedTexture(string bundleName, Texture tex)
	{
		if (!m_texResPreLoadedDic.ContainsKey(bundleName))
		{
			UnityFramework.Resource.UFResource.AddResourceObjRef(tex);
			m_texResPreLoadedDic.Add(bundleName, tex);
		}
	}

	private static void RegisterAtlas(string bundleName, UIAtlas atlas)
	{
		if (!m_atlasResDic.ContainsKey(bundleName))
		{
			UnityFramework.Resource.UFResource.AddResourceObjRef(atlas.gameObject);
			m_atlasResDic.Add(bundleName, atlas);
		}
	}

	private static void RegisterPreLoadedGameObject(string bundleName, GameObject obj)
	{
		if (!m_preLoadedAniObjResDic.ContainsKey(bundleName))
		{
			NGUITools.SetActive(obj, false);
			UnityFramework.Resource.UFResource.AddResourceObjRef(obj);
			m_preLoadedAniObjResDic.Add(bundleName, obj);
		}
	}
}
