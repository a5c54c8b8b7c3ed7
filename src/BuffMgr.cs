/*
 * Runs buffs through deferred lists: AddBuff and RemoveBuff only queue changes, and UpdateEx
 * applies removals, then additions, then ticks every active buff, so the active list never changes
 * while it is iterated. Wave-end and unit-death handlers pick buffs by config flags and either
 * destroy them at once or queue them. Attribute and state queries read the unit's own buff list,
 * not these lists. Init must run before any other call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class BuffMgr : IUpdate
{
    /// <summary>
    /// Active buffs, ticked by Trigger and UpdateEx.
    /// </summary>
    List<Buff> m_BuffList;
    /// <summary>
    /// Buffs waiting for UpdateEx to destroy them and take them out of the active list.
    /// </summary>
    List<Buff> m_BuffListRemoveTmp;
    /// <summary>
    /// Buffs waiting for UpdateEx to join the active list.
    /// </summary>
    List<Buff> m_BuffListAddTmp;

    public BuffMgr()
    {

    }

    public void Init()
    {
        m_BuffList = new List<Buff>();
        m_BuffListRemoveTmp = new List<Buff>();
        m_BuffListAddTmp = new List<Buff>();
    }
    /// <summary>
    /// 添加BUFF
    /// </summary>
    /// <param name="buff"></param>
    public void AddBuff(Buff buff)
    {
        Logger.LogMsg("add buff:" + buff.aBuffConf.desc);
        // A buff that is already active, or already queued to join, is rejected with an error log.
        if (m_BuffList.Contains(buff) || m_BuffListAddTmp.Contains(buff))
        {
            Debug.LogError("the m_SkillBuffBufferList aready contain the skill " + buff);
            return;
        }
        m_BuffListAddTmp.Add(buff);
    }
    /// <summary>
    /// 移除
    /// </summary>
    /// <param name="buff"></param>
    public void RemoveBuff(Buff buff)
    {
        // Only active buffs, or ones already queued for removal, can be queued; a buff still
        // waiting to join cannot be removed this way.
        if (!m_BuffList.Contains(buff) && !m_BuffListRemoveTmp.Contains(buff))
        {
            Debug.LogError("the m_SkillBuffBufferList not contain the skill " + buff);
            return;
        }
        m_BuffListRemoveTmp.Add(buff);
    }

    /// <summary>
    /// Ticks active buffs only, without applying the queued changes.
    /// </summary>
    public void Trigger()
    {
        foreach (var buff in m_BuffList)
        {
            buff.UpdateEx();
        }
    }

    public void Pause()
    {
        foreach (var buff in m_BuffList)
        {
            buff.Pause();
        }
    }

    public void Resume()
    {
        foreach (var buff in m_BuffList)
        {
            buff.Resume();
        }
    }

    /// <summary>
    /// Removals are applied before additions, and each queued buff is destroyed even if it is not
    /// in the active list.
    /// </summary>
    public void UpdateEx()
    {
        if (m_BuffListRemoveTmp.Count != 0)
        {
            foreach (var item in m_BuffListRemoveTmp)
            {
                item.Destroy();
                if (m_BuffList.Contains(item))
                {
                    m_BuffList.Remove(item);
                }
            }
            m_BuffListRemoveTmp.Clear();
        }
        if (m_BuffListAddTmp.Count != 0)
        {
            foreach (var item in m_BuffListAddTmp)
            {
                m_BuffList.Add(item);
            }
            m_BuffListAddTmp.Clear();
        }

        if (m_BuffList.Count != 0)
        {
            for (int i = 0; i < m_BuffList.Count; ++i)
            {
                m_BuffList[i].UpdateEx();
            }
        }
    }

    /// <summary>
    /// Destroys everything in all three lists, queued buffs included, then empties them.
    /// </summary>
    public void Clear()
    {
        foreach (var item in m_BuffList)
        {
            item.Destroy();
        }
        foreach (var item in m_BuffListRemoveTmp)
        {
            item.Destroy();
        }
        foreach (var item in m_BuffListAddTmp)
        {
            item.Destroy();
        }

        m_BuffList.Clear();
        m_BuffListRemoveTmp.Clear();
        m_BuffListAddTmp.Clear();
    }

    /// <summary>
    /// Buffs whose config sets destroyBuff are taken out of every list and destroyed at once rather
    /// than queued; all others survive the wave.
    /// </summary>
    public void ClearAtOneWaveEnd()
    {
        List<Buff> removeBuffs = new List<Buff>();
        foreach (var item in m_BuffList)
        {
            if (item.aBuffConf.destroyBuff)
            {
                removeBuffs.Add(item);
            }
        }
        foreach (var item in m_BuffListRemoveTmp)
        {
            if (item.aBuffConf.destroyBuff)
            {
                removeBuffs.Add(item);
            }
        }
        foreach (var item in m_BuffListAddTmp)
        {
            if (item.aBuffConf.destroyBuff)
            {
                removeBuffs.Add(item);
            }
        }

        foreach (var item in removeBuffs)
        {
            if (m_BuffList.Contains(item))
            {
                m_BuffList.Remove(item);
            }
            if (m_BuffListAddTmp.Contains(item))
            {
                m_BuffListAddTmp.Remove(item);
            }
            if (m_BuffListRemoveTmp.Contains(item))
            {
                m_BuffListRemoveTmp.Remove(item);
            }
            item.Destroy();
        }

        removeBuffs.Clear();

    }

    /// <summary>
    /// Collects buffs cast by the dead unit whose config sets desBuffInUnitDead, and destroyBuff
    /// buffs whose only target was that unit. Active ones are queued for removal, and ones still
    /// waiting to join move to the removal queue, so UpdateEx destroys them without ever ticking
    /// them.
    /// </summary>
    public void SomeOneUnitDead(BevUnit unit)
    {
        List<Buff> removeList = new List<Buff>();
        foreach (var item in m_BuffList)
        {
            DesBuffInUnitDead(item, removeList, unit);
            if (!item.aBuffConf.destroyBuff)
                continue;
            if (item.aTargetUnits.Count == 1 && item.aTargetUnits[0] == unit)
            {
                removeList.Add(item);
            }
        }
        foreach (var item in m_BuffListAddTmp)
        {
            DesBuffInUnitDead(item, removeList, unit);
            if (!item.aBuffConf.destroyBuff)
                continue;
            if (item.aTargetUnits.Count == 1 && item.aTargetUnits[0] == unit)
            {
                removeList.Add(item);
            }
        }
        foreach (var item in removeList)
        {
            if (m_BuffList.Contains(item))
            {
                m_BuffListRemoveTmp.Add(item);
            }
            else if (m_BuffListAddTmp.Contains(item))
            {
                m_BuffListAddTmp.Remove(item);
                m_BuffListRemoveTmp.Add(item);
            }
        }
    }

    void DesBuffInUnitDead(Buff buff, List<Buff> removeList, BevUnit unit)
    {
        if (buff.aImpUnitSkill.aUnitSkill.aSkillOwner == unit && buff.aBuffConf.desBuffInUnitDead)
        {
            removeList.Add(buff);
        }

    }

    /// <summary>
    /// Sums GetBuffValue over the unit's buffs whose attribute function matches the property: two
    /// matches of +10 and -3 give 7, and no match gives 0.
    /// </summary>
    public float GetBuffAttriValue(BevUnit unit, UnitProp.PropDef propType)
    {
        float ret = 0;

        foreach (var item in unit.aBuffList)
        {
            if (item.aBuffAttriFuncConf == null)
                continue;
            if (item.aBuffAttriFuncConf.propType == (int)propType)
            {
                ret += item.GetBuffValue();
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns true at the first state function that blocks the requested damage type, after
    /// showing its jump text; only MagAvoid and PhyAvoid are tested, so any other type gives false.
    /// </summary>
    public bool CheckBuffState(BevUnit unit, BuffStateType type)
    {
        foreach (var item in unit.aBuffList)
        {
            if (item.aBuffFuncs == null)
                continue;
            foreach (var buffS in item.aBuffFuncs)
            {
                switch (type)
                {
                    case BuffStateType.MagAvoid:
                        if (!buffS.aBuffStateFuncConf.receiveMagicHurt)
                        {
                            ShowJumpText(unit, buffS);
                            return true;

                        }
                        break;
                    case BuffStateType.PhyAvoid:
                        if (!buffS.aBuffStateFuncConf.receivePhysicHurt)
                        {
                            ShowJumpText(unit, buffS);
                            return true;
                        }
                        break;
                }

            }
        }

        return false;
    }

    /// <summary>
    /// Text is chosen by the state function's own type and drawn at half scale with the Chinese
    /// language setting; types not listed show nothing.
    /// </summary>
    public void ShowJumpText(BevUnit unit, BuffStateFunction buffState)
    {
        switch ((BuffStateType)(buffState.aBuffStateFuncConf.buffStateType))
        {
            case BuffStateType.MagAvoid:
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.MAG_AVOID].desc, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.MAG_AVOID].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                return;
            case BuffStateType.PhyAvoid:
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.PHY_AVOID].desc, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.PHY_AVOID].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                return;
            case BuffStateType.Invincible:
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.INVINCILBE].desc, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.INVINCILBE].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                return;
            case BuffStateType.SlowDown:
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.SLOW_DOWN].desc, BattleJumpTextConfig.dic[(int)BattleJumpTextEnum.SLOW_DOWN].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
        }
    }
}
