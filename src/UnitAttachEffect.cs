/*
 * Holds a unit's attached effects: a "skillResCore" child created under the unit's transform, and
 * foot effects loaded by a ResCollection in Init. Each load callback goes through ResLoaded, which
 * parents the object unless noParent is set, applies its camera layer, undoes the unit's battle
 * scale, places it at the unit with a layered z, and hides it. The callbacks then re-show chosen
 * resources. The first fx animation serves as the skill circle that ActiveSkillCircle toggles.
 */
using System;
using UnityEngine;

class UnitAttachEffect
{
    private BevUnit m_BevUnit;
    private GameObject m_SkillCoreRes;

    public UnitAttachEffect(BevUnit unit)
    {
        m_BevUnit = unit;
        m_SkillCoreRes = new GameObject("skillResCore");
        m_SkillCoreRes.transform.parent = m_BevUnit.aTrans;
        OtherUtil.NormalGameObj(m_SkillCoreRes);
    }
    #region 附属效果
    public GameObject aSkillResCore
    {
        get
        {
            return m_SkillCoreRes;
        }
    }
    /// <summary>
    /// Null until the loader exists and holds at least one fx animation.
    /// </summary>
    public GameObject aSkillCircleObj
    {
        get
        {
            if(m_FootEffectResLoader == null)
            {
                return null;
            }
            if(m_FootEffectResLoader.aFxAnis != null && m_FootEffectResLoader.aFxAnis.Length > 0)
            {
                return m_FootEffectResLoader.aFxAnis[0];
            }
            return null;
        }
    }
    #endregion

    private ResCollection m_FootEffectResLoader;
    private int[] m_ResIds;
    /// <summary>
    /// Effect ids come from BattleInitConfig entry 0. A boss is enlarged by UnitBossOriScale times
    /// its battle scale and keeps every id. Other units drop the Boss foot-effect id into an array
    /// sized one shorter than the config list.
    /// </summary>
    public void Init()
    {

        //加载脚底效果
        m_ResIds = BattleInitConfig.dic[0].unitEffects;
       
        int[] effectIds = null;
        if (m_BevUnit.aUnitAttribute.aIsBoss)
        {
            m_BevUnit.aLocalScale = BattleSysConf.UnitBossOriScale * m_BevUnit.BattleUnitScale;
            effectIds = new int[m_ResIds.Length];
            Array.Copy(m_ResIds, effectIds, m_ResIds.Length);
        }
        else
        {
            effectIds = new int[m_ResIds.Length - 1];
            int cIndex = 0;
            for (int i = 0; i < m_ResIds.Length; i++)
            {
                if (m_ResIds[i] == (int)BattleInitConfig.FootEffectType.Boss)
                {
                    continue;
                }
                effectIds[cIndex] = m_ResIds[i];
                cIndex++;
            }
        }
       
        // The callbacks look up ids by confIdx, so m_ResIds must match the list given to the
        // loader.
        m_ResIds = effectIds;
        m_FootEffectResLoader = new ResCollection(OnTk2dAniLoaded, OnTk2dSpriteLoaded, OnFxAniLoaded);
        m_FootEffectResLoader.Init(effectIds);
    }
    public void DeInit()
    {
        // Only drops the skill-core reference; that object is not destroyed here.
        m_BevUnit = null;
        m_SkillCoreRes = null; 
        if (m_FootEffectResLoader != null)
        {
            m_FootEffectResLoader.Destroy();
        }
        m_FootEffectResLoader = null;
    }
    private void OnFxAniLoaded(int idx, int confIdx)
    {
        ResLoaded(m_FootEffectResLoader.aFxAnis[idx], confIdx);
        // ResLoaded hides every resource, and only the skill-range circle is shown again at load.
        if (confIdx == (int)BattleInitConfig.ResIdType.SkillRangeCircle)
        {
            m_FootEffectResLoader.aFxAnis[idx].SetActive(true);
        }
    }
    private void OnTk2dSpriteLoaded(int idx, int confIdx)
    {
        ResLoaded(m_FootEffectResLoader.aTk2dSpriteExs[idx].aObj, confIdx);
        // Sprites stay hidden, while animations are shown and started below with their configured
        // aniName.
        m_FootEffectResLoader.aTk2dSpriteExs[idx].aIsActive = false;
    }
    private void OnTk2dAniLoaded(int idx, int confIdx)
    {
        ResLoaded(m_FootEffectResLoader.aTk2dAniExs[idx].aObj, confIdx);
        m_FootEffectResLoader.aTk2dAniExs[idx].aIsActive = true;
        m_FootEffectResLoader.aTk2dAniExs[idx].Play(ResAniConfig.dic[m_ResIds[confIdx]].aniName);
    }
    private void ResLoaded(GameObject obj, int confId)
    {
        ResAniConfig resConf = ResAniConfig.dic[ m_ResIds[confId]];
        if (resConf.noParent == false)
        {
            obj.transform.parent = m_SkillCoreRes.transform;
        }
        OtherUtil.NormalGameObj(obj);
        int layer = ResAniConfig.dic[m_ResIds[confId]].cameraLayer;
        NGUITools.SetLayer(obj, layer);
        Vector3 pos = m_BevUnit.aPostion;
        // Inverts the unit's battle scale so the effect keeps its own size: a battleScale of 2
        // gives a local scale of 0.5.
        obj.transform.localScale = new Vector3(1 / m_BevUnit.BattleUnitScale.x, 1 / m_BevUnit.BattleUnitScale.y, 1 / m_BevUnit.BattleUnitScale.y);
        // Depth comes from LayerMgr, using the resource's camera layer and the unit's y.
        pos.z = LayerMgr.GetLayer(layer, m_BevUnit.aPostion.y);
        obj.transform.position = pos;
        obj.SetActive(false);
    }
    public void Pause()
    {
        m_FootEffectResLoader.Pause();
    }
    public void Resume()
    {
        m_FootEffectResLoader.Resume();
    }
    public void SetShadowPos(Entity entity)
    {
       
    }

    public void UnitDead()
    {
        ActiveSkillCircle(false);
        
    }
    public void Destroy()
    {
        m_FootEffectResLoader.Destroy();
    }

    public void ActiveSkillCircle(bool state)
    {
        if(aSkillCircleObj)
        {
            aSkillCircleObj.SetActive(state);
        }
    }
}
