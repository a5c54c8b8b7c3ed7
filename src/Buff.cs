/*
 * Models a timed effect that a skill puts on battle units. The battle's buff manager ticks it
 * through UpdateEx. After each triggerSpace of elapsed time, TriggerBuff changes the targets' HP
 * or EP and fires follow-up skills; once timeLength has passed, the buff expires and is removed.
 * AddBuffToBevUnit links the buff into each unit's buff list and pauses movement for state
 * functions that forbid moving, and RemoveBuffFromBevUnit undoes both. Subclasses can override
 * Init, UpdateEx and TriggerBuff, and may replace the target list through GetAttackTargets.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using dalmetor;

class Buff : IUpdate
{
    protected List<BevUnit> m_UnitTargets = null;
    protected BuffConfig m_BuffConf = null;
    private float m_SinceBeginTime = 0; 
    protected float m_WaitingTime = 0; 
    protected ImpUnitSkill m_ImpUnitSkill;
    protected BuffDisplay m_SkillBuffDisplay;
    protected BuffStateFunction[] m_BuffFuncs = null;
    protected bool m_Expired = false;
    protected BuffAttriFuncConfig m_BuffAttriFuncConf;
    /// <summary>
    /// Set while TriggerBuff walks m_UnitTargets, so a DeInit or Destroy reached during that walk
    /// leaves the list intact instead of clearing it under the running foreach.
    /// </summary>
    protected bool m_bLockTargetList = false;

    public Buff(BevUnit target, ImpUnitSkill impUnitSkill, BuffConfig buffConf)
    {
        m_ImpUnitSkill = impUnitSkill;
        m_BuffConf = buffConf;
        // A plain buff acts on its target; the typed buffs set their own target lists.
        m_UnitTargets = new List<BevUnit>();
        m_UnitTargets.Add(target);

        if (BuffAttriFuncConfig.dic.ContainsKey(m_BuffConf.buffAttriFuncId))
        {
            m_BuffAttriFuncConf = BuffAttriFuncConfig.dic[m_BuffConf.buffAttriFuncId];
        }


        // With no state function ids, m_BuffFuncs stays null, and every later use checks for that.
        if (buffConf.buffStateFuncIds.Length > 0)
        {
            m_BuffFuncs = new BuffStateFunction[buffConf.buffStateFuncIds.Length];
        }

        for (int i = 0; i < buffConf.buffStateFuncIds.Length; i++)
        {
            m_BuffFuncs[i] = Factory.CreateBuffFunction(BuffStateFuncConfig.dic[buffConf.buffStateFuncIds[i]], this);
        }
    }

    public BuffConfig aBuffConf
    {
        get
        {
            return m_BuffConf;
        }
    }

    public List<BevUnit> aTargetUnits
    {
        get 
        {
            return m_UnitTargets;
        }
    }

    public BuffStateFunction[] aBuffFuncs
    {
        get
        {
            return m_BuffFuncs;
        }
    }

    public BuffAttriFuncConfig aBuffAttriFuncConf
    {
        get
        {
            return m_BuffAttriFuncConf;
        }
    }

    public ImpUnitSkill aImpUnitSkill
    {
        get{
            return m_ImpUnitSkill;
        }
    }

    #region UFO Functions
    /// <summary>
    /// Initialises the display and the state functions before the first possible trigger.
    /// </summary>
    public virtual void Init()
    {
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Init();
        }

        if (m_BuffFuncs != null)
        {
            foreach (var item in m_BuffFuncs)
            {
                item.Init();
            }
        }
        TriggerBuffInInit();
    }

    /// <summary>
    /// Clears and drops the target list unless it is locked, destroys the display, and drops the
    /// state functions without calling their UnInit.
    /// </summary>
    public void DeInit()
    {
        if (!m_bLockTargetList && m_UnitTargets != null)
        {
            m_UnitTargets.Clear();
            m_UnitTargets = null;
        }

        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Destroy();

        }
        m_BuffFuncs = null;

        m_ImpUnitSkill = null;
        m_SkillBuffDisplay = null;
    }

    public virtual void UpdateEx()
    {
        // m_Expired marks an expired buff. After that it is removed directly or by the display's end
        // callback, and stops ticking.
        if (m_Expired)
        {
            return;
        }
        // Both clocks advance by the frame delta. The expiry check comes first and does not
        // return, so a periodic trigger can still fire on the frame the buff expires; expiry needs
        // strictly more than timeLength.
        m_SinceBeginTime += Time.deltaTime;
        m_WaitingTime += Time.deltaTime;

        if (m_SinceBeginTime > m_BuffConf.timeLength)
        {
            m_Expired = true;
            if (m_SkillBuffDisplay != null)
            {
                m_SkillBuffDisplay.BuffEnd();
            }
            else
            {
                Remove();
            }
        }
        
        // A triggerSpace of 0 turns periodic triggering off, leaving triggerInInit as the only way
        // to fire the buff.
        if (m_BuffConf.triggerSpace == 0)
        {
            return;
        }
        
        if (m_WaitingTime >= m_BuffConf.triggerSpace)
        {
            TriggerBuff();
            // Subtracting rather than zeroing keeps the overshoot, and at most one trigger fires
            // per frame: with triggerSpace 1, a waiting time of 1.03 triggers and leaves 0.03.
            m_WaitingTime -= (float)m_BuffConf.triggerSpace;
        }
    }

    /// <summary>
    /// Only expired buffs can be removed. Funcs are uninitialised before unlinking from
    /// the manager and the units, and dropped after it, since unlinking resumes the movement they
    /// stopped.
    /// </summary>
    public void Remove()
    {
        if (!m_Expired)
        {
            return;
        }

        if (m_BuffFuncs != null)
        {
            foreach (var item in m_BuffFuncs)
            {
                item.UnInit();
            }
        }

        BattleApp.aBuff.RemoveBuff(this);
        RemoveBuffFromBevUnit();
        m_BuffFuncs = null;
    }
    #endregion

    protected void TriggerBeHit(BevUnit target)
    {
        if (!BeHitConfig.dic.ContainsKey(m_BuffConf.beHitId))
        {
            return;
        }
        BeHit hit = Factory.CreateBeHit(target, BeHitConfig.dic[m_BuffConf.beHitId]);
        if (hit == null)
        {
            Debug.LogError("the hit is null BeHitConfig id:" + m_BuffConf.beHitId);
            return;
        }
        BattleApp.aBeHit.AddHit(hit);
        hit.Init();
    }

    public virtual void TriggerBuff()
    {
        m_bLockTargetList = true;
        if (m_BuffAttriFuncConf!=null && m_BuffAttriFuncConf.propType == (int)UnitProp.PropDef.SUFFER_HURT)                                    //buff
        {
            // The change is the level-scaled buff value, raised by the owner's HP_HEAL bonus and
            // truncated to an int: a buff value of 50 with a bonus of 0.2 gives 60, and -100 gives
            // -120.
            float buffValue = GetBuffValue();
            float div = BattleApp.aBuff.GetBuffAttriValue(m_ImpUnitSkill.aUnitSkill.aSkillOwner, UnitProp.PropDef.HP_HEAL);
            foreach (BevUnit target in m_UnitTargets)
            {
                int value = (int)((1 + div) * buffValue);     //recoverHP(div + skill)
                if (!target.GetDeadState())
                {
                    // When the change would take a living target below 0 HP, the skill owner is
                    // credited with jump text entry 1 and killEP added to its EP. With 120 HP, a
                    // change of -120 lands on exactly 0 and earns nothing.
                    if (target.aUnitAttribute.aUnitProp.CurHP + value < 0)
                    {
                        BattleApp.aBattle.atk2dBattleFrame.ShowText(
                            m_ImpUnitSkill.aUnitSkill.aSkillOwner,
                            BattleJumpTextConfig.dic[1].desc,
                            BattleJumpTextConfig.dic[1].texIdx,
                            Vector3.one * 0.5f);
                        m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.CurEP += BattleInitConfig.dic[0].killEP;
                    }
                }
                // The HP change is applied even to dead targets; the hit effect is shown when the
                // target takes hurt from this skill or when the change is a heal.
                target.aUnitBrain.ChangeHpBuff(value, m_ImpUnitSkill);
                if (UnitBrainAssist.CheckReceiveHurt(target, m_ImpUnitSkill.aUnitSkill) || value > 0)
                {
                    TriggerBeHit(target);
                }
            }         
        }
        else if (m_BuffAttriFuncConf != null && m_BuffAttriFuncConf.propType == (int)UnitProp.PropDef.HURT_LEAK_ENERGY)                  //buff
        {
            float buffValue = GetBuffValue();
            foreach (BevUnit target in m_UnitTargets)
            {
                if (target.GetDeadState())
                {
                    continue;
                }
                // EP changes by the truncated buff value, and dead targets are skipped.
                target.aUnitBrain.ChangeEp((int)buffValue);
            }
        }

        if (m_BuffConf.impSkillIds.Length != 0)                 //ImpSkill
        {
            // Follow-up skills start at the display's position. When there is no display, or it
            // reports exactly zero, the first target's position is used, which needs a non-empty
            // target list.
            Vector3 pos = m_SkillBuffDisplay == null?Vector3.zero:m_SkillBuffDisplay.GetPos();

            if (pos == Vector3.zero)
            {
                pos = m_UnitTargets[0].aPostion;
            }

            foreach (var item in m_BuffConf.impSkillIds)
            {
                OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, item);
                // Each follow-up skill gets the same target list and runs at once.
                ImpUnitSkill impUnitSkill = Factory.CreateImpSkill(m_ImpUnitSkill.aUnitSkill, ImpSkillConfig.dic[item], pos, m_UnitTargets, null);
                impUnitSkill.Execute();
            }
        }

        m_bLockTargetList = false;
    }

    public float GetBuffValue()
    {
        if (m_BuffAttriFuncConf == null)
        {
            return 0;
        }
        int skillId = aImpUnitSkill.aUnitSkill.aSkillConf.id;
        int skillLv = aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv(skillId);
        // Base value plus the growth per level above 1: base 10, growth 2 and skill level 3 give
        // 14. Without an attribute config the value is 0.
        return (m_BuffAttriFuncConf.propBaseValue + (skillLv-1) * m_BuffAttriFuncConf.propGrownValue);
    }

    protected void GetAttackTargets(Vector2 refPos)
    {
        // Only advance buffs replace the targets, using the selector's result around refPos; other
        // buffs keep the target passed to the constructor.
        if (m_BuffConf.isAdvanceBuff)
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_BuffConf.targetSelectorId);
            m_UnitTargets = UnitBrainAssist.GetAttackTargets(
                TargetSelectorConfig.dic[m_BuffConf.targetSelectorId],
                m_ImpUnitSkill.aUnitSkill.aSkillOwner,
                refPos);
        }
    }

    protected bool AddBuffToBevUnit()
    {
        // Returns false for an empty list or at the first null target; in that case the targets
        // before the null one are already linked.
        if (m_UnitTargets.Count == 0)
        {
            Logger.LogError("buff target length is 0");
            return false;
        }

        foreach (var item in m_UnitTargets)
        {
            if (item == null)
            {
                Debug.Log("AddBuffToBevUnit the target is null");
                return false;
            }

            if (item.GetDeadState())
            {
                continue;
            }

            // An overLayCount of 0 means there is no stacking limit. Otherwise buffs with the same
            // config id on the unit are counted, so with a limit of 2 and two already present,
            // this one is not added.
            if (m_BuffConf.overLayCount == 0)
            {
                OnAddBuffToBevUnit(item);
            }
            else
            {
                int count = 0;
                foreach (var buff in item.aBuffList)
                {
                    if (buff.aBuffConf.id == m_BuffConf.id)
                    {
                        count++;
                    }
                }

                if(count < m_BuffConf.overLayCount)
                {
                    OnAddBuffToBevUnit(item);
                }
            }

        }

        return true;
    }

    public void RemoveBuffFromBevUnit()
    {
        if (m_UnitTargets == null)
        {
            return;
        }

        foreach (var item in m_UnitTargets)
        {
            // A null target ends the loop, so units after it keep the buff in their lists.
            if (item == null)
            {
                Logger.LogMsg("RemoveBuffFromBevUnit the target is target");
                return;
            }

            RemoveBuffInRFU(item);

            if (m_BuffFuncs != null)
            {
                // Resumes movement once for each function with canMove false, matching the one
                // Pause per such function in OnAddBuffToBevUnit.
                foreach (var buffFunc in m_BuffFuncs)
                {                    
                    if (!buffFunc.aBuffStateFuncConf.canMove)
                    {
                        item.aUnitMove.Resume();
                    }
                }
            } 

            item.aBuffList.Remove(this);
            Logger.LogMsg("remove buff from unit  unit uid:" + item.UID + "--buffConf id:" + m_BuffConf.id);
        }
    }

    private void OnAddBuffToBevUnit(BevUnit unit)
    {
        if (unit.aBuffList.Contains(this))
        {
            Debug.LogError("the list aready contain the buff");
        }
        unit.aBuffList.Add(this);
        Logger.LogMsg("add buff to unit  unit uid:" + unit.UID + "--buffConf id:" + m_BuffConf.id);
        if (m_BuffFuncs != null)
        {
            foreach (var item in m_BuffFuncs)
            {
                BattleApp.aBuff.ShowJumpText(unit, item);
                // 影响行走
                if (!item.aBuffStateFuncConf.canMove)
                {
                    unit.aUnitMove.Pause();
                }
            }
        }
    }

    private void TriggerBuffInInit()
    {
        // Fires once at Init, apart from the periodic timer, which still starts at 0.
        if (m_BuffConf.triggerInInit)
        {
            TriggerBuff();
        }

        if (m_BuffAttriFuncConf != null && m_BuffAttriFuncConf.propType == (int)UnitProp.PropDef.ADD_SPEED_MOVE)
        {
            foreach (var item in m_UnitTargets)
            {
                // The factor uses the same formula as GetBuffValue.
                int skillLv = m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv(m_ImpUnitSkill.aUnitSkill.aSkillConf.id);
                // Sets the speed factor outright on each target; RemoveBuffInRFU later resets it
                // to 0 rather than to any earlier value.
                item.aUnitAttribute.aAccFactor = m_BuffAttriFuncConf.propBaseValue + (skillLv - 1) * m_BuffAttriFuncConf.propGrownValue;
            }
        }
    }

    private void RemoveBuffInRFU(BevUnit unit)
    {
        if (m_BuffAttriFuncConf != null && m_BuffAttriFuncConf.propType == (int)UnitProp.PropDef.ADD_SPEED_MOVE)
        {
            unit.aUnitAttribute.aAccFactor = 0;
        }
    }

    public void Pause()
    {
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Pause();
        }
    }

    public void Resume()
    {
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Resume();
        }
    }

    /// <summary>
    /// Unlike Remove, this tears the buff down without taking it out of the buff manager or the
    /// units' buff lists, and it works whether or not the buff has expired.
    /// </summary>
    public void Destroy()
    {
        if (m_BuffFuncs != null)
        {
            foreach (var item in m_BuffFuncs)
            {
                item.UnInit();
            }
        }

        if (!m_bLockTargetList && m_UnitTargets != null)
        {
            m_UnitTargets.Clear();
        }
        m_BuffFuncs = null;

        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Destroy();
        }
        m_SkillBuffDisplay = null;
    }
}
