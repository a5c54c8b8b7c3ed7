/*
 * Keeps skill hurt trigger bodies and ticks every active one in each unpaused UpdateEx, after
 * first applying queued removals and then queued additions. While paused, nothing is added,
 * removed or ticked. New bodies are dropped once the current wave has ended.
 */
using System.Collections.Generic;
using UnityEngine;

class SkillTriggerBodyMgr : IUpdate
{

    List<SkillHurtTriggerBody> m_TriggerList = new List<SkillHurtTriggerBody>();
    List<SkillHurtTriggerBody> m_TriggerAddTmpList = new List<SkillHurtTriggerBody>();
    List<SkillHurtTriggerBody> m_TriggerRemoveTmpList = new List<SkillHurtTriggerBody>();
    bool m_Pause;

    public SkillTriggerBodyMgr()
    {

    }

    public void AddTriggerBody(SkillHurtTriggerBody triggerBody)
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return;
        }
        m_TriggerAddTmpList.Add(triggerBody);
    }

    public void Remove(SkillHurtTriggerBody triggerBody)
    {
        m_TriggerRemoveTmpList.Add(triggerBody);
    }

    public void Clear()
    {
        // Only the active list is emptied; bodies still queued to join are added on the next
        // UpdateEx.
        m_TriggerList.Clear();

    }

    public void Pause()
    {
        m_Pause = true;
    }
    public void Resume()
    {
        m_Pause = false;
    }

    public void UpdateEx()
    {
        if (m_Pause)
        {
            return;
        }
        // Removals run before additions, and List.Remove drops only the first match of each queued
        // body.
        if (m_TriggerRemoveTmpList.Count != 0)
        {
            foreach (var item in m_TriggerRemoveTmpList)
            {
                m_TriggerList.Remove(item);
            }
            m_TriggerRemoveTmpList.Clear();
        }
        if (m_TriggerAddTmpList.Count != 0)
        {
            foreach (var item in m_TriggerAddTmpList)
            {
                m_TriggerList.Add(item);
            }
            m_TriggerAddTmpList.Clear();
        }
        foreach (var item in m_TriggerList)
        {
            item.UpdateEx();
        }
    }
}
