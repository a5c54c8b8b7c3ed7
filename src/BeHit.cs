/*
 * Shows one hit effect, either on a battle unit or at a world point. The constructor plays the hit
 * sound and hands ResCollection three load callbacks. Init then starts loading the configured
 * animations, and each loaded tk2d animation or effect object is placed, layered and played. A
 * tk2d animation reports completion through the hit event object. An effect object instead gets a
 * timed "end" message, which removes the hit from the battle's hit manager and tears it down.
 */
using System.Collections.Generic;

using UnityEngine;
using dalmetor;

class BeHit
{
    private ResCollection m_BeHitResLoader;
    private BevUnit m_TargetUnit = null;
    private Vector2 m_TargetWorldPos;
    private BeHitConfig m_BeHitConf = null;
    private tk2dBeHitNormalEvent m_HitEvent = null;

    static Dictionary<string, int> gv;

	public BeHit(BevUnit target, BeHitConfig hitConf)
	{
        // With a null target the effect is shown at the world position Init is given.
        m_HitEvent = new tk2dBeHitNormalEvent(this);
		
        m_TargetUnit = target;
        m_BeHitConf = hitConf;
        m_BeHitResLoader = new ResCollection(OnTk2dAniLoaded,OnTk2dSpriteLoaded,OnFxAniLoaded);
		
		if (hitConf.beHitSeName != string.Empty)
		{
			AudioMgr.PlaySE(hitConf.beHitSeName);
		}
	}

    /// <summary>
    /// Without a position, the effect appears at the world origin when there is no target unit.
    /// </summary>
    public void Init()
    {
        Init(Vector2.zero);
    }

    public void DeInit()
    {
        if (m_BeHitResLoader != null)
        {
            m_BeHitResLoader.Destroy();
            m_BeHitResLoader = null;
        }

        m_TargetUnit = null;

        if (m_HitEvent != null)
        {
            m_HitEvent.DeInit();
            m_HitEvent = null;
        }
    }

    public void Init(Vector2 worldPos)
    {
        // After DeInit the loader is null, so a late Init does nothing.
        if (m_BeHitResLoader == null || m_BeHitConf == null)
        {
            return;
        }
        
        m_TargetWorldPos = worldPos;

        m_BeHitResLoader.Init(m_BeHitConf.resAniIds);
    }

    public void DestroyAndRemove()
    {
        BattleApp.aBeHit.Remove(this);
        Destroy();
    }

    public void Destroy()
    {
        DeInit();
    }

    private void OnTk2dAniLoaded(int idx, int confIdx)
    {         
        SetTrans(m_BeHitResLoader.aTk2dAniExs[idx].aObj, confIdx);
        SetLayer(m_BeHitResLoader.aTk2dAniExs[idx].aObj, confIdx);
        m_BeHitResLoader.aTk2dAniExs[idx].Play(ResAniConfig.dic[m_BeHitConf.resAniIds[confIdx]].aniName, dalmetorAnimator.WrapMode.Once, m_HitEvent.AnimationCompleted);
    }

    private void OnTk2dSpriteLoaded(int idx, int confIdx)
    {
    }

    private void OnFxAniLoaded(int idx, int confIdx)
    {          
        SetTrans(m_BeHitResLoader.aFxAnis[idx], confIdx);
        SetLayer(m_BeHitResLoader.aFxAnis[idx], confIdx);

        // The effect object's own timer sends "end" at time 3, which FxAniEvent turns into
        // DestroyAndRemove.
        FxAni fAni = m_BeHitResLoader.aFxAnis[idx].AddComponent<FxAni>();
        fAni.StrMsgs = new string[1] { "end" };
        fAni.Times = new float[1] { 3 };
        fAni.EventCallback = this.FxAniEvent;
        NGUITools.SetActive(m_BeHitResLoader.aFxAnis[idx], true);
    }
    
#region VisibleElement
    protected void SetTrans(GameObject entity, int confIdx)
    {
        if (m_TargetUnit == null)
        {
            entity.transform.position = m_TargetWorldPos;
            return;
        }
        OtherUtil.CheckCollectionContain(ResAniConfig.dic, m_BeHitConf.resAniIds[confIdx]);
        // The anchor type at the same index as the animation id picks the point on the unit that
        // the offset is measured from.
        Vector2 offset = OtherUtil.GetUnitAnchor(m_TargetUnit, m_BeHitConf.anchorType[confIdx]);
		
		// Effects flagged noParent sit under the battle root, so they stay where they were spawned
		// instead of following the unit.
		if (ResAniConfig.dic[m_BeHitConf.resAniIds[confIdx]].noParent)
		{
			entity.transform.parent = BattleApp.aBattleApp.transform;
			
			entity.transform.position = MathUtil.LocalToWorld(m_TargetUnit.aTrans, offset);
			entity.transform.localScale = Vector3.one;
			
			if (ResAniConfig.dic[m_BeHitConf.resAniIds[confIdx]].rotationZ180)
			{
				float az = m_TargetUnit.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ? 180 : 0;
				entity.transform.eulerAngles = new Vector3(0,az,0);
			}
		}
		else
		{
	        // Under the unit, the local scale is the inverse of the unit's battle scale, so a unit
	        // scaled by 2 gives 0.5 and the effect keeps its own size; it is turned 180 degrees
	        // about Y when the unit faces left.
	        entity.transform.parent = m_TargetUnit.aUnitAttachEffect.aSkillResCore.transform;
	        entity.transform.localScale = new Vector3(1f / m_TargetUnit.BattleUnitScale.x, 1f / m_TargetUnit.BattleUnitScale.y, 1f / m_TargetUnit.BattleUnitScale.y);
			
			float ay = m_TargetUnit.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ? 180 : 0;
			entity.transform.eulerAngles = new Vector3(0,ay,0);
			entity.transform.localPosition = offset;
		}
    }
    
    protected void SetLayer(GameObject entity, int confIdx)
    {
        int layer = ResAniConfig.dic[m_BeHitConf.resAniIds[confIdx]].cameraLayer;
        NGUITools.SetLayer(entity, layer);
        Vector3 pos = entity.transform.position;
        // Depth comes from the layer and a y value: the target unit's aY, or the stored world y
        // when there is no unit.
        pos.z = LayerMgr.GetLayer(layer, m_TargetUnit != null ? m_TargetUnit.aY : m_TargetWorldPos.y);
        entity.transform.position = pos;
    }
#endregion

#region FxAni
    private void FxAniEvent(string msg)
    {
        Logger.LogMsg(msg);
        switch (msg)
        {
            case "end":
                DestroyAndRemove();
                break;
        }
    }
#endregion

    public void Pause()
    {
        if (m_BeHitResLoader != null)
        {
            m_BeHitResLoader.Pause();
        }
    }

    public void Resume()
    {
        if (m_BeHitResLoader != null)
        {
            m_BeHitResLoader.Resume();
        }
    }
}
