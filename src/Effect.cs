/*
 * Plays the visual effects configured for a skill, either under a unit in battle or under a UI
 * parent. A constructor reads positions, resource ids and delays from the SkillConfig, and Init
 * hands the ids to a ResCollection. Its three load callbacks place each loaded tk2d animation,
 * tk2d sprite or Fx object. Delayed pieces wait on one-shot timers kept in m_ListTimer, so Pause
 * and Resume reach both the loader and every pending timer. A tk2d animation destroys the whole
 * loader when its clip completes, while each Fx object is removed by its own lifetime timer.
 */
using System.Collections.Generic;
using dalmetor;
using UnityEngine;

/// <summary>
/// 表现的技能调用
/// </summary>
class Effect : IUpdate
{
	/// <summary>
	/// Created in Init only when at least one resource id exists, and nulled by Destroy and DeInit,
	/// which is why each user checks it first.
	/// </summary>
	protected ResCollection m_EffectLoader = null;
	
	protected Vector3[] m_EffectPos;
	protected Transform m_Parent;
	
	protected UnitLeftOrRight m_LOR;
	/// <summary>
	/// Indexed by confIdx, a resource's position in the config, and used as keys into
	/// ResAniConfig.dic.
	/// </summary>
	private int[] m_ResAniConfIds;
	/// <summary>
	/// Per-resource start delays for the timers; a confIdx past the end of this array starts at
	/// once.
	/// </summary>
	private float[] m_Delays;
	private SkillConfig m_SkillConf;
	/// <summary>
	/// Timers still pending; each removes itself when it fires, so Pause and Resume only touch live
	/// timers.
	/// </summary>
	List<Timer> m_ListTimer = new List<Timer>();
	private UnitSkill m_UnitSkill;
	/// <summary>
	/// Set by Init and cleared by DeInit; InitFxAni places nothing once it is false.
	/// </summary>
	private bool m_Valid = false;
	
	private float m_UiScale; // forbid to eliminate CameraBg parent scale
	FigureUnitConfig m_FigureUnitConf = null;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Effect"/> class.常用于对Ui上, 所以必须指定
	/// 			FigureConfig 使能有特殊缩放/位移比例
	/// </summary>
	/// <param name="parent">父节点</param>
	public Effect(float uiScale, SkillConfig conf, Transform parent, FigureUnitConfig unitConf)
	{
		m_FigureUnitConf = unitConf;
		m_SkillConf = conf;
		m_UiScale = uiScale;
		Init(conf.effectResAniIds, conf.effectPos, parent, UnitLeftOrRight.Right, conf.effectDelayTime);
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Effect"/> class.
	/// </summary>
	public Effect(UnitSkill skill, FigureUnitConfig unitConf)
	{
		m_FigureUnitConf = unitConf;
		m_UnitSkill = skill;
		m_SkillConf = skill.aSkillConf;
		Init(skill.aSkillConf.effectResAniIds, 
		     skill.aSkillConf.effectPos, 
		     skill.aSkillOwner.aTrans, 
		     skill.aSkillOwner.aUnitAttribute.aUnitOrientation, 
		     skill.aSkillConf.effectDelayTime);
	}
	
	private void Init(int[] resIds, float[] pos, Transform parent, UnitLeftOrRight lor, float[] delays)
	{
		m_Valid = true;
		m_Delays = delays;
		int i = 0;
		// Positions are flat x,y pairs. Example: pos of length 5 gives 2 slots; i=0 fills slot 0,
		// i=2 fills slot 1, and i=4 is dropped for lack of a partner. Each slot gets z = -1.
		m_EffectPos = new Vector3[pos.Length / 2];
		foreach (float f in pos)
		{
			if (i % 2 == 0 && i + 1 < pos.Length)
			{
				Vector2 v2 = MathUtil.GetVec2(pos, i);
				m_EffectPos[i/2] = v2;
				m_EffectPos[i/2].z = -1f; 
			}
			++i;
		}
		m_Parent = parent;
		m_ResAniConfIds = resIds;
		m_LOR = lor;
		// With no resource ids there is no loader, so no callback ever runs and nothing is shown.
		if (resIds.Length > 0)
		{
			m_EffectLoader = new ResCollection(OnTk2dAniLoaded, OnTk2dSpriteLoaded, OnFxAniLoaded);
			m_EffectLoader.Init(resIds);
		}
	}
	
	/// <summary>
	/// Unlike Destroy, this also clears the valid flag, parent and skill, so timers that fire later
	/// find nothing to place.
	/// </summary>
	public void DeInit()
	{
		m_Valid = false;
		m_Parent = null;
		
		if (m_EffectLoader != null)
		{
			m_EffectLoader.Destroy();
			m_EffectLoader = null;
		}
		
		m_UnitSkill = null;
	}
	
	public void UpdateEx()
	{
	}
	
	/// <summary>
	/// Play this instance. 对应于原有配置伤害表现计算方式
	/// </summary>
	public void Play()
	{
	}
	
	protected virtual void OnTk2dAniLoaded(int idx, int confIdx)
	{
		// Example: with delays {0.5}, confIdx 0 is hidden, then shown and played when its 0.5
		// timer fires; confIdx 1 has no delay entry and plays at once.
		if (m_Delays.Length > confIdx)
		{
			m_EffectLoader.aTk2dAniExs[idx].aIsActive = false;
			NormalEvent eve = new NormalEvent();
			Timer timer = App.aTimer.AddTimer(m_Delays[confIdx], eve, TimerType.Once);
			m_ListTimer.Add(timer);
			eve.CallbackEvent = delegate()
			{
				// The loader or this slot may have been destroyed while the timer waited.
				if (m_EffectLoader == null)
				{
					return;
				}
				if (m_EffectLoader.aTk2dAniExs[idx] == null)
				{
					return;
				}
				
				m_EffectLoader.aTk2dAniExs[idx].aIsActive = true;
				InitTk2dAni(idx, confIdx);
				m_ListTimer.Remove(timer);
			};
		}
		else
		{
			InitTk2dAni(idx, confIdx);
		}
	}
	
	private void InitTk2dAni(int idx, int confIdx)
	{
		SetTrans(m_EffectLoader.aTk2dAniExs[idx].aObj, confIdx, SkillResType.Tk2dAni);
		// Played once; on completion AnimationCompleted destroys the whole loader, ending every
		// piece of this effect.
		m_EffectLoader.aTk2dAniExs[idx].Play(ResAniConfig.dic[m_ResAniConfIds[confIdx]].aniName, dalmetorAnimator.WrapMode.Once, AnimationCompleted);
	}
	
	private void OnTk2dSpriteLoaded(int idx, int confIdx)
	{
		m_EffectLoader.aTk2dSpriteExs[idx].aParent = m_Parent;
		OtherUtil.NormalGameObj(m_EffectLoader.aTk2dSpriteExs[idx].aObj);
		// A left-facing owner mirrors the sprite through a negative x scale.
		float xScale = m_LOR == UnitLeftOrRight.Left ? -1 : 1;
		if (m_UnitSkill != null)
		{
			m_EffectLoader.aTk2dSpriteExs[idx].aLocalScale = new Vector2(m_UnitSkill.aSkillOwner.BattleUnitScale.x * xScale, m_UnitSkill.aSkillOwner.BattleUnitScale.y);
		}
		else
		{
			m_EffectLoader.aTk2dSpriteExs[idx].aLocalScale = new Vector2(m_UiScale * xScale, m_UiScale);
		}
	}
	
	protected virtual void OnFxAniLoaded(int idx, int confIdx)
	{
		if (m_Delays.Length > confIdx)
		{
			NormalEvent eve = new NormalEvent();
			Timer timer = App.aTimer.AddTimer(m_Delays[confIdx], eve, TimerType.Once);
			m_ListTimer.Add(timer);
			eve.CallbackEvent = delegate()
			{
				InitFxAni(idx, confIdx);
				m_ListTimer.Remove(timer);
			};
		}
		else
		{
			InitFxAni(idx, confIdx);
		}
	}
	
	private void InitFxAni(int idx, int confIdx)
	{
		// A delayed timer can fire after DeInit; then the loader is released instead of an object
		// being placed.
		if (m_Parent == null || !m_Valid)
		{
			Destroy();
			return;
		}
		if (m_EffectLoader == null)
		{
			return;
		}
		SetTrans(m_EffectLoader.aFxAnis[idx], confIdx, SkillResType.FxAni);
		OneParamEvent eve = new OneParamEvent();
		float time = 0;
		// With no lifetime entry for this confIdx, the end timer gets a time of 0.
		if (m_SkillConf.effectDestroyTimeLength.Length > confIdx)
		{
			time = m_SkillConf.effectDestroyTimeLength[confIdx];
		}
		Timer timer = App.aTimer.AddTimerLatter(time, eve, TimerType.Once);
		m_ListTimer.Add(timer);
		// The slot index travels in the event's Param so FxEnd knows which object to destroy.
		eve.Param = idx;
		eve.CallbackEvent = delegate(object idx0)
		{
			FxEnd(idx0, timer);
		};
		// The object is activated only after its transform and end timer are in place.
		m_EffectLoader.aFxAnis[idx].SetActive(true);
	}
	
	private void SetTrans(GameObject obj, int confIdx, SkillResType resType)
	{
		// The layer comes first from the resource config; the UI form then overrides it.
		NGUITools.SetLayer(obj, ResAniConfig.dic[m_ResAniConfIds[confIdx]].cameraLayer);
		if (m_UnitSkill == null)
		{
			NGUITools.SetLayer(obj, BattleCameraDef.LAYER_TK_2D_UI);
		}
		float rotationZ = m_LOR == UnitLeftOrRight.Left ? 180 : 0;
		float scaleZ = 1f;
		// Left facing normally rotates 180 degrees about Y; when the config disallows that, there
		// is no rotation and a -1 x scale is used instead.
		if (rotationZ == 180 && !ResAniConfig.dic[m_ResAniConfIds[confIdx]].rotationZ180)
		{
			rotationZ = 0;
			scaleZ = -1f;
		}
		// noParent resources go under the BattleApp object and keep that mirror; all others go
		// under m_Parent with scaleZ reset to 1.
		if (ResAniConfig.dic[m_ResAniConfIds[confIdx]].noParent && BattleApp.aBattleApp != null)
		{
			obj.transform.parent = BattleApp.aBattleApp.transform;
		}
		else
		{
			scaleZ = 1f;
			obj.transform.parent = m_Parent;
		}
		OtherUtil.NormalGameObj(obj);
		obj.transform.localEulerAngles = new Vector3(0, rotationZ, 0);
		Vector3 vec = m_EffectPos.Length > confIdx ? m_EffectPos[confIdx] : Vector3.zero;
		// The configured offset, or zero when this confIdx has none, is converted from
		// parent-local to world space.
		vec = MathUtil.LocalToWorld(m_Parent, vec);
		if (m_UnitSkill != null)
		{
			// Depth comes from LayerMgr, using the config's camera layer and the owner's y.
			float zPos = LayerMgr.GetLayer(ResAniConfig.dic[m_ResAniConfIds[confIdx]].cameraLayer, m_UnitSkill.aSkillOwner.aY);
			obj.transform.position = new Vector3(vec.x, vec.y, zPos);
			if(!ResAniConfig.dic[m_ResAniConfIds[confIdx]].noParent)
			{
				// Parented objects cancel the owner's scale. A BattleUnitScale.x of 2 gives 0.5 on
				// every axis, and only the x component of the owner's scale is used.
				obj.transform.localScale = new Vector3(1f / m_UnitSkill.aSkillOwner.BattleUnitScale.x * scaleZ, 1f / m_UnitSkill.aSkillOwner.BattleUnitScale.x, 1f / m_UnitSkill.aSkillOwner.BattleUnitScale.x);
			}
			else
			{
				obj.transform.localScale = new Vector3(scaleZ, 1, 1);
			}
		}
		else
		{
			// The UI form takes depth from the parent's z instead of a unit's y.
			float zPos = LayerMgr.GetLayer(ResAniConfig.dic[m_ResAniConfIds[confIdx]].cameraLayer, m_Parent.position.z);
			obj.transform.position = new Vector3(vec.x, vec.y, zPos);
			if(!ResAniConfig.dic[m_ResAniConfIds[confIdx]].noParent)
			{
				obj.transform.localScale = new Vector3(1f / m_UiScale * scaleZ, 1f / m_UiScale, 1f / m_UiScale);
			}
			else
			{
				obj.transform.localScale = new Vector3(scaleZ, 1, 1);
			}
		}
	}
	
	/// <summary>
	/// 销毁, 用于destroy的情况
	/// </summary>
	public void Destroy()
	{
		// Only the loader is released; the valid flag, parent and pending timers are left as they
		// are.
		if (m_EffectLoader != null)
		{
			m_EffectLoader.Destroy();
			m_EffectLoader = null;
		}
	}

	public void Pause()
	{
		if (m_EffectLoader != null)
		{
			m_EffectLoader.Pause();
		}
		
		// Pending start and end timers pause too, so delays and lifetimes do not run out while
		// paused.
		foreach(Timer timer in m_ListTimer)
		{
			timer.Pause();
		}
	}

	public void Resume()
	{
		if (m_EffectLoader != null)
		{
			m_EffectLoader.Resume();
		}
		
		foreach(Timer timer in m_ListTimer)
		{
			timer.Resume();
		}
	}

	/// <summary>
	/// clipName is not used; any completed clip ends the whole effect.
	/// </summary>
	public void AnimationCompleted(string clipName)
	{
		Destroy();
	}
	
	private void FxEnd(object idx, Timer timer)
	{
		if (timer != null)
		{
			m_ListTimer.Remove(timer);
		}
		if (m_EffectLoader == null)
		{
			return;
		}
		if (m_EffectLoader.aFxAnis == null)
		{
			return;
		}
		int index = (int)idx;
		// Nulling the slot after destruction marks this Fx object as gone.
		GameObject.Destroy(m_EffectLoader.aFxAnis[index]);
		m_EffectLoader.aFxAnis[index] = null;
	}
}
