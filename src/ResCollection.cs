/*
 * Loads and owns the runtime objects for a list of skill resource ids from ResAniConfig: tk2d
 * sprites, tk2d animators and FX GameObjects. Init counts the ids of each type, sizes the matching
 * arrays, then gives each id the first empty slot of its type. Loading finishes asynchronously.
 * Each finished load records which resIds index it came from and reports (slot, index) through
 * that type's callback. Destroy frees the objects and nulls the arrays, which late loads check
 * for. Pause and Resume stop and restart the animators, legacy Animation clips, FxAni components
 * and particle systems.
 */
using dalmetor;
using System;
using UnityEngine;

internal class ResCollection
{
	/// <summary>
	/// For each filled slot, the index into the resIds array it was loaded from; it is set only
	/// when that slot's load finishes.
	/// </summary>
	private int[] m_Tk2dAniResIdxs;

	private int[] m_FxAniResIdxs;

	private int[] m_Tk2dSpriteResIdxs;

	private dalmetorAnimator[] m_Tk2dAniExs;

	private GameObject[] m_FxAnis;

	private dalmetorSprite[] m_Tk2dSpriteExs;

	private int[] m_ResIds;

	private Action<int, int> m_Tk2dAniCallback;

	private Action<int, int> m_Tk2dSpriteCallback;

	private Action<int, int> m_FxAniCallback;

	/// <summary>
	/// Placeholder shared by every instance; a pending FX slot holds it so the slot counts as taken
	/// before its request returns.
	/// </summary>
	private static GameObject m_TmpObj;

	public int[] aTk2dAniResIdxs
	{
		get
		{
			return m_Tk2dAniResIdxs;
		}
	}

	public int[] aFxAniResIdxs
	{
		get
		{
			return m_FxAniResIdxs;
		}
	}

	public int[] aTk2dSpriteResIdxs
	{
		get
		{
			return m_Tk2dSpriteResIdxs;
		}
	}

	public dalmetorAnimator[] aTk2dAniExs
	{
		get
		{
			return m_Tk2dAniExs;
		}
	}

	public GameObject[] aFxAnis
	{
		get
		{
			return m_FxAnis;
		}
	}

	public dalmetorSprite[] aTk2dSpriteExs
	{
		get
		{
			return m_Tk2dSpriteExs;
		}
	}

	public ResCollection(Action<int, int> tk2dAniCallback, Action<int, int> tk2dSpriteCallback, Action<int, int> fxAniCallback)
	{
		m_Tk2dAniCallback = tk2dAniCallback;
		m_Tk2dSpriteCallback = tk2dSpriteCallback;
		m_FxAniCallback = fxAniCallback;
		// Unity's overloaded bool test makes this create the placeholder once and create it again
		// if it has been destroyed.
		if (!m_TmpObj)
		{
			m_TmpObj = new GameObject("tmp");
			if (BattleApp.aBattleApp != null)
			{
				m_TmpObj.transform.parent = BattleApp.aBattleApp.transform;
			}
		}
	}

	/// <summary>
	/// Arrays for types with no ids stay null. Example: ids of types FxAni, Tk2dAni, FxAni give two
	/// FX slots and one animator slot, and the two FX ids land in slots 0 and 1 with resIds indexes
	/// 0 and 2.
	/// </summary>
	public void Init(int[] resIds)
	{
		m_ResIds = resIds;
		int num = 0;
		num = GetTypeLength(resIds, SkillResType.FxAni);
		if (num != 0)
		{
			m_FxAnis = new GameObject[num];
			m_FxAniResIdxs = new int[num];
		}
		num = GetTypeLength(resIds, SkillResType.Tk2dAni);
		if (num != 0)
		{
			m_Tk2dAniExs = new dalmetorAnimator[num];
			m_Tk2dAniResIdxs = new int[num];
		}
		num = GetTypeLength(resIds, SkillResType.Tk2dColl);
		if (num != 0)
		{
			m_Tk2dSpriteExs = new dalmetorSprite[num];
			m_Tk2dSpriteResIdxs = new int[num];
		}
		for (int i = 0; i < resIds.Length; i++)
		{
			OtherUtil.CheckCollectionContain(ResAniConfig.dic, resIds[i]);
			Init(ResAniConfig.dic[resIds[i]], i);
		}
	}

	public void Init(int resId)
	{
		Init(new int[] { resId });
	}

	/// <summary>
	/// The slot is filled as soon as it is chosen, so the next id of the same type takes the next
	/// slot even while this one is still loading.
	/// </summary>
	private void Init(ResAniConfig resConf, int idx)
	{
		switch ((SkillResType)resConf.aniResType)
		{
		case SkillResType.Tk2dColl:
			for (int j = 0; j < m_Tk2dSpriteExs.Length; j++)
			{
				if (m_Tk2dSpriteExs[j] == null)
				{
					m_Tk2dSpriteExs[j] = dalmetorFactory.Get().CreateSprite<dalmetorSprite>(resConf.aniResName, 14, LibraryType.TK2D);
					dalmetorSprite spriteHandle = m_Tk2dSpriteExs[j];
					// The handle is captured so that, if the arrays or the slot were cleared
					// before loading finishes, the loaded sprite is destroyed here instead of
					// being kept.
					m_Tk2dSpriteExs[j].Load(resConf.aniResName, resConf.aniName, delegate
					{
						if (m_Tk2dSpriteExs == null || m_Tk2dSpriteExs[j] == null)
						{
							spriteHandle.Destroy();
						}
						else
						{
							spriteHandle = null;
							m_Tk2dSpriteResIdxs[j] = idx;
							if (BattleApp.aBattleApp != null)
							{
								m_Tk2dSpriteExs[j].aParent = BattleApp.aBattleApp.transform;
							}
							OtherUtil.NormalGameObj(m_Tk2dSpriteExs[j].aObj);
							if (m_Tk2dSpriteCallback != null && m_Tk2dSpriteExs != null)
							{
								m_Tk2dSpriteCallback(j, idx);
							}
						}
					});
					break;
				}
			}
			break;
		case SkillResType.Tk2dAni:
			for (int i = 0; i < m_Tk2dAniExs.Length; i++)
			{
				if (m_Tk2dAniExs[i] == null)
				{
					// The animator is named by the resource name and the animation name joined
					// with a colon.
					m_Tk2dAniExs[i] = dalmetorFactory.Get().CreateAnimator<dalmetorAnimator>(resConf.aniResName + ":" + resConf.aniName, 14, LibraryType.TK2D);
					dalmetorAnimator aniHandle = m_Tk2dAniExs[i];
					m_Tk2dAniExs[i].Load(resConf.aniResName, delegate
					{
						if (m_Tk2dAniExs == null || m_Tk2dAniExs[i] == null)
						{
							aniHandle.Destroy();
						}
						else
						{
							aniHandle = null;
							m_Tk2dAniResIdxs[i] = idx;
							if (BattleApp.aBattleApp != null)
							{
								m_Tk2dAniExs[i].aParent = BattleApp.aBattleApp.transform;
							}
							OtherUtil.NormalGameObj(m_Tk2dAniExs[i].aObj);
							if (m_Tk2dAniCallback != null && m_Tk2dAniExs != null)
							{
								m_Tk2dAniCallback(i, idx);
							}
						}
					});
					break;
				}
			}
			break;
		case SkillResType.FxAni:
			for (int i = 0; i < m_FxAnis.Length; i++)
			{
				if (m_FxAnis[i] == null)
				{
					// The FX request returns a prefab rather than a slot object, so the
					// placeholder marks the slot taken until it arrives.
					m_FxAnis[i] = m_TmpObj;
					// The returned object is the shared cached prefab, so a copy is made, hidden
					// and reset to unit scale and no rotation. A load that finishes after Destroy
					// sees the null array and does nothing.
					ResManager.ReqFXGameObjectAnimation(resConf.aniResName, delegate(GameObject obj)
					{
						if (m_FxAnis != null)
						{
							m_FxAniResIdxs[i] = idx;
							m_FxAnis[i] = UnityEngine.Object.Instantiate(obj) as GameObject;
							m_FxAnis[i].SetActive(false);
							if (BattleApp.aBattleApp != null)
							{
								m_FxAnis[i].transform.parent = BattleApp.aBattleApp.transform;
							}
							m_FxAnis[i].transform.localScale = Vector3.one;
							m_FxAnis[i].transform.localRotation = Quaternion.identity;
							if (m_FxAniCallback != null && m_FxAnis != null)
							{
								m_FxAniCallback(i, idx);
							}
						}
					});
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Counts the ids of one type; for example, three ids of which two are FxAni give 2.
	/// </summary>
	private int GetTypeLength(int[] resIds, SkillResType resType)
	{
		int num = 0;
		foreach (int key in resIds)
		{
			if (ResAniConfig.dic[key].aniResType == (int)resType)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Each id overwrites the result, so this returns slot 0's position for the type of the last id
	/// in m_ResIds. It returns zero when Init has not run.
	/// </summary>
	public Vector3 GetIdx0Pos()
	{
		if (m_ResIds == null)
		{
			return Vector3.zero;
		}
		Vector3 result = Vector3.zero;
		foreach (int key in m_ResIds)
		{
			switch ((SkillResType)ResAniConfig.dic[key].aniResType)
			{
			case SkillResType.FxAni:
				// While FX slot 0 is still loading, this reads the placeholder's position.
				result = m_FxAnis[0].transform.position;
				break;
			case SkillResType.Tk2dAni:
				result = m_Tk2dAniExs[0].aPostion;
				break;
			case SkillResType.Tk2dColl:
				result = m_Tk2dSpriteExs[0].aPostion;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Nulling the arrays afterwards tells any load that finishes later that the collection is
	/// gone.
	/// </summary>
	public void Destroy()
	{
		if (m_Tk2dAniExs != null)
		{
			foreach (dalmetorAnimator animator in m_Tk2dAniExs)
			{
				if (!animator)
				{
					Logger.LogWarning("the item is null");
				}
				else
				{
					animator.Destroy();
				}
			}
		}
		if (m_Tk2dSpriteExs != null)
		{
			foreach (dalmetorSprite obj in m_Tk2dSpriteExs)
			{
				if (!obj)
				{
					Logger.LogWarning("the item is null");
				}
				else
				{
					obj.Destroy();
				}
			}
		}
		if (m_FxAnis != null)
		{
			foreach (GameObject gameObject in m_FxAnis)
			{
				if (!gameObject)
				{
					Logger.LogWarning("the item is null");
				}
				// A pending FX slot holds the shared placeholder, which the other collections
				// still use; it is left alone.
				else if (gameObject != m_TmpObj)
				{
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}
		m_Tk2dAniExs = null;
		m_Tk2dSpriteExs = null;
		m_FxAnis = null;
	}

	/// <summary>
	/// Speed 0 freezes legacy Animation clips in place, and particle systems that carry an Ignore
	/// component keep running. Sprite slots are not touched.
	/// </summary>
	public void Pause()
	{
		if (m_Tk2dAniExs != null)
		{
			foreach (dalmetorAnimator animator in m_Tk2dAniExs)
			{
				if (animator != null)
				{
					animator.Pause();
				}
			}
		}
		if (m_FxAnis == null)
		{
			return;
		}
		foreach (GameObject gameObject in m_FxAnis)
		{
			if (gameObject != null)
			{
				Animation[] animations = gameObject.GetComponentsInChildren<Animation>(true);
				if (animations != null)
				{
					foreach (Animation animation in animations)
					{
						if (animation == null || animation.clip == null || animation[animation.clip.name] == null)
						{
							continue;
						}
						animation[animation.clip.name].speed = 0f;
					}
				}
				FxAni[] fxAnis = gameObject.GetComponentsInChildren<FxAni>(true);
				if (fxAnis != null)
				{
					foreach (FxAni fxAni in fxAnis)
					{
						fxAni.Pause();
					}
				}
				ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
				foreach (ParticleSystem particleSystem in particleSystems)
				{
					if (!particleSystem.GetComponent<Ignore>())
					{
						particleSystem.Pause(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirrors Pause. Clip speed is set to 1 rather than restored, so a clip that ran at another
	/// speed comes back at normal speed.
	/// </summary>
	public void Resume()
	{
		if (m_Tk2dAniExs != null)
		{
			foreach (dalmetorAnimator animator in m_Tk2dAniExs)
			{
				animator.Resume();
			}
		}
		if (m_FxAnis == null)
		{
			return;
		}
		foreach (GameObject gameObject in m_FxAnis)
		{
			if (gameObject != null)
			{
				Animation[] animations = gameObject.GetComponentsInChildren<Animation>(true);
				if (animations != null)
				{
					foreach (Animation animation in animations)
					{
						if (animation == null || animation.clip == null || animation[animation.clip.name] == null)
						{
							continue;
						}
						animation[animation.clip.name].speed = 1f;
					}
				}
				FxAni[] fxAnis = gameObject.GetComponentsInChildren<FxAni>(true);
				if (fxAnis != null)
				{
					foreach (FxAni fxAni in fxAnis)
					{
						fxAni.Resume();
					}
				}
				ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
				foreach (ParticleSystem particleSystem in particleSystems)
				{
					if (!particleSystem.GetComponent<Ignore>())
					{
						particleSystem.Play(true);
					}
				}
			}
		}
	}
}
