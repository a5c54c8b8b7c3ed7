/*
 * Schedules skill casts within a frame. AddSkill stages skills, and Trigger first merges staged
 * skills into per-owner lists sorted by priority. Trigger then applies removals queued by
 * RemoveSkill, plays queued replay skills, and tries the head skill of each living owner according
 * to its skill type. Init creates every collection, so it must run before any other method.
 */
using System.Collections.Generic;

class SkillMgr
{
    /// <summary>
    /// Skills queued by RemoveSkill; Trigger removes them from their owners' lists.
    /// </summary>
    List<UnitSkill> m_SkillTmpTriggerList;
    /// <summary>
    /// Staged skills, merged into the owner lists at the start of the next Trigger.
    /// </summary>
    List<UnitSkill> m_SkillAddLaterList;
    /// <summary>
    /// Each owner's skills, highest priority first; only the first skill is tried per Trigger.
    /// </summary>
    Dictionary<BevUnit, List<UnitSkill>> m_unitSkillDic;
    List<UnitSkill> m_ReplaySkillList;
    bool m_Pause;

    public SkillMgr()
    {

    }

    public void Init()
    {
        m_SkillTmpTriggerList = new List<UnitSkill>();
        m_SkillAddLaterList = new List<UnitSkill>();
        m_unitSkillDic = new Dictionary<BevUnit, List<UnitSkill>>();
        m_ReplaySkillList = new List<UnitSkill>();
    }

    /// <summary>
    /// A replay's recorded cast waits here for Trigger, so it plays at the point of the frame where
    /// the battle cast it: after bullets and buffs, before units move.
    /// </summary>
    public void AddReplaySkill(UnitSkill unitSkill)
    {
        m_ReplaySkillList.Add(unitSkill);
    }

    /// <summary>
    /// Staging the same skill twice before a merge has no effect; each staged skill adds one debug
    /// log entry.
    /// </summary>
    public void AddSkill(UnitSkill unitSkill, float? randomValue)
    {
        if (!m_SkillAddLaterList.Contains(unitSkill))
        {
            DebugBattle.s_addSkillInfos.Add(unitSkill.LogInfo());
            m_SkillAddLaterList.Add(unitSkill);
        }
    }

    /// <summary>
    /// Each added skill is called with InitRandomValue(null), and its owner's list is sorted again,
    /// so the head is always the highest priority.
    /// </summary>
    void UpdateSkillDic()
    {
        if (m_SkillAddLaterList.Count == 0)
        {
            return;
        }
        foreach (var skill in m_SkillAddLaterList)
        {
            List<UnitSkill> skillList = null;
            if (!m_unitSkillDic.ContainsKey(skill.aSkillOwner))
            {
                m_unitSkillDic.Add(skill.aSkillOwner, new List<UnitSkill>());
            }

            skillList = m_unitSkillDic[skill.aSkillOwner];

            BattleState curBattleState = App.State.ActivedState as BattleState;
            // A skill still queued in its owner's list is not added twice.
            if (skillList.Contains(skill))
            {
                continue;
            }
            skill.InitRandomValue(null);
            skillList.Add(skill);
            skillList.Sort(SortByPriority);
        }
        m_SkillAddLaterList.Clear();
    }

    /// <summary>
    /// Sorts in descending priority, so priorities 1, 5 and 3 become 5, 3 and 1; List.Sort is not
    /// stable, so skills with equal priority may end up in any order.
    /// </summary>
    private static int SortByPriority(UnitSkill skill1, UnitSkill skill2)
    {
        if (skill1.aSkillConf.priority > skill2.aSkillConf.priority)
        {
            return -1;
        }
        else if (skill1.aSkillConf.priority < skill2.aSkillConf.priority)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Ignored for an owner that has no list yet; otherwise the removal waits for the next Trigger.
    /// </summary>
    public void RemoveSkill(UnitSkill unitSkill)
    {
        if (!m_unitSkillDic.ContainsKey(unitSkill.aSkillOwner))
        {
            return;
        }
        m_SkillTmpTriggerList.Add(unitSkill);
    }

    /// <summary>
    /// Staged skills merge even after a wave has ended; removals, replays and casts wait until it
    /// has not.
    /// </summary>
    public void Trigger()
    {
        UpdateSkillDic();
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return;
        }

        if (m_SkillTmpTriggerList.Count != 0)
        {
            foreach (var skill in m_SkillTmpTriggerList)
            {
                if (m_unitSkillDic.ContainsKey(skill.aSkillOwner))
                {
                    m_unitSkillDic[skill.aSkillOwner].Remove(skill);
                }
            }
            m_SkillTmpTriggerList.Clear();
        }

        // Replay skills play whether or not the manager is paused.
        foreach (var skill in m_ReplaySkillList)
        {
            skill.TriggerSkillAni();
        }
        m_ReplaySkillList.Clear();

        //trigger skill immediately
        foreach (var owner in m_unitSkillDic.Keys)
        {
            if (owner.aUnitAttribute.aLifeState == UnitLifeState.Living)
            {
                var skillList = m_unitSkillDic[owner];
                if (skillList.Count == 0)
                {
                    continue;
                }
                // The head skill stays in the list after triggering; only RemoveSkill takes it
                // out.
                UnitSkill skill = skillList[0];
                // Type-1 skills trigger without any check, but a pause ends the whole loop, so
                // later owners are skipped as well.
                if (skill.aSkillConf.skillType == 1)
                {
                    if (m_Pause)
                    {
                        return;
                    }
                    skill.TriggerSkillAni();
                }
                else if (skill.aSkillConf.skillType == 0)
                {
                    // Type-0 skills depend only on the trigger check and ignore the pause flag.
                    if (UnitBrainAssist.CheckSkillIsCanTrigger(skill.aSkillOwner, skill))
                    {
                        skill.TriggerSkillAni();
                    }
                }
                else
                {
                    // Any other type needs a normal, non-GCD owner; a monster blocked by the
                    // forbid flag skips only that owner.
                    if (owner.UnitStatus == BevUnit.Status.Normal && !owner.IsInGCD())
                    {
                        if (m_Pause)
                        {
                            return;
                        }

                        if (ExceptionUI.forbidMonsterCastSkill && skill.aSkillOwner.aUnitAttribute.aUnitType == UnitType.Monster)
                        {
                            continue;
                        }
                        if (skill != null && UnitBrainAssist.CheckSkillIsCanTrigger(skill.aSkillOwner, skill))
                        {
                            skill.TriggerSkillAni();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only skills already merged into owner lists are paused; staged skills are not.
    /// </summary>
    public void Pause()
    {
        m_Pause = true;
        foreach (var skillList in m_unitSkillDic.Values)
        {
            foreach (var skill in skillList)
            {
                skill.Pause();
            }
        }
    }

    public void Resume()
    {
        m_Pause = false;
        foreach (var skillList in m_unitSkillDic.Values)
        {
            foreach (var skill in skillList)
            {
                skill.Resume();
            }
        }
    }

    public void Clear()
    {
        // Staged skills go too: their owners are destroyed with the wave.
        m_SkillAddLaterList.Clear();
        m_SkillTmpTriggerList.Clear();
        m_unitSkillDic.Clear();
        m_ReplaySkillList.Clear();
    }
}
