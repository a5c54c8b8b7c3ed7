/*
 * Tracks each registered skill's cooldown as seconds elapsed since it was last reset. Every frame
 * the elapsed time grows, and when it reaches the skill's cooldown length with debug auto-cast on,
 * the skill is cast, but only while not replaying. Cast hands the skill to the skill manager,
 * freezes its timer and resets it to zero. ResumeTime unfreezes the timer and skips one whole
 * update. Pause and Resume stop or restart all timers.
 */
using System.Collections.Generic;

class SkillCoolingTimeMgr : IUpdate
{
    /// <summary>
    /// Elapsed seconds counting up toward the cooldown, plus a per-skill freeze flag.
    /// </summary>
    private class UnitSkillData
    {
        public float CoolingTime;
        public bool Pause;
    }

    Dictionary<UnitSkill, UnitSkillData> m_SkillTimeDic;

    private bool m_Pause;
    /// <summary>
    /// Set by ResumeTime; the next update is skipped for every skill, not only the resumed one.
    /// </summary>
    private bool m_SkipNextFrame;

    public SkillCoolingTimeMgr()
    {
        m_SkillTimeDic = new Dictionary<UnitSkill, UnitSkillData>();
    }

    public void UpdateEx()
    {
        if (m_Pause)
        {
            return;
        }
        if (m_SkipNextFrame)
        {
            m_SkipNextFrame = false;
            return;
        }
        foreach (var kv in m_SkillTimeDic)
        {
            if (kv.Value.Pause)
            {
                continue;
            }
            // Time keeps adding up after the cooldown is reached, for example during replay, where
            // nothing casts here.
            kv.Value.CoolingTime += UnityEngine.Time.deltaTime;
            if (kv.Value.CoolingTime >= kv.Key.aSkillConf.cdTimeLength)
            {
                //技能进入cd之后统一执行
                if (DebugBattle.AutoCastSkill)
                {
                    // During replay, casts come from recorded entries instead of this timer.
                    if (App.Playback.GetMode() == PlayBackMgr.Mode.Record
                        || App.Playback.GetMode() == PlayBackMgr.Mode.None)
                    {
                        Cast(kv.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dead owners are refused, and monsters are refused unless the debug flag allows them; an
    /// unregistered skill is only logged.
    /// </summary>
    public void Cast(UnitSkill skill, float? randomValue = null)
    {
        if (skill.aSkillOwner.GetDeadState())
        {
            return;
        }
        if (!DebugBattle.EnemyCanCastSkill && (skill.aSkillOwner.aUnitAttribute.aUnitType == UnitType.Monster))
        {
            return;
        }
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            Logger.LogError("m_SkillTimeDic does not contains the skill," + skill.aSkillConf.id);
            return;
        }
        BattleApp.aSkill.AddSkill(skill, randomValue);
        PauseTime(skill);
        ResetCoolingTime(skill);
    }

    public void AddUnitSkill(UnitSkill skill)
    {
        UnitSkillData tmpData = new UnitSkillData();
        // Starting at cooldown minus initial CD makes the first cast ready after initCD seconds;
        // for example, a cooldown of 10 with initCD 3 starts at 7 and is ready 3 s later.
        tmpData.CoolingTime = skill.aSkillConf.cdTimeLength - skill.aSkillConf.initCD;
        // Registering the same skill twice throws, as Dictionary.Add does for duplicate keys.
        m_SkillTimeDic.Add(skill, tmpData);
    }

    public void RemoveUnitSkill(UnitSkill skill)
    {
        m_SkillTimeDic.Remove(skill);
    }

    public void PauseTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            Logger.LogError("m_SkillTimeDic does not contains the skill," + skill.aSkillConf.id);
            return;
        }
        m_SkillTimeDic[skill].Pause = true;
    }

    public void ResumeTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            Logger.LogError("m_SkillTimeDic does not contains the skill," + skill.aSkillConf.id);
            return;
        }

        m_SkillTimeDic[skill].Pause = false;
        m_SkipNextFrame = true;
    }

    public bool ContainSkill(UnitSkill skill)
    {
        return m_SkillTimeDic.ContainsKey(skill);
    }

    public void ResetCoolingTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            Logger.LogError("m_SkillTimeDic does not contains the skill," + skill.aSkillConf.id);
            return;
        }
        m_SkillTimeDic[skill].CoolingTime = 0;
    }

    /// <summary>
    /// The global pause and the skip flag keep their values.
    /// </summary>
    public void Clear()
    {
        m_SkillTimeDic.Clear();
    }

    public void Pause()
    {
        m_Pause = true;
    }

    public void Resume()
    {
        m_Pause = false;
    }
}
