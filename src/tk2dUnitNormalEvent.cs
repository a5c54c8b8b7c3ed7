/*
 * Handles animation callbacks for a battle unit. When the dead clip completes, every skill of the
 * unit is told it died and removed, and the battle is notified. An event parses a position from
 * its tag, whose z carries a skill config id. During a replay, events whose id matches no skill
 * with an animation name are dropped. The rest go to the three-argument overload, which acts only
 * on dead tags.
 */
using UnityEngine;

internal class tk2dUnitNormalEvent : ITk2dAniCallback
{
    private BevUnit m_FigureUnit;

    public tk2dUnitNormalEvent(BevUnit unit)
    {
        m_FigureUnit = unit;
    }

    public void AnimationCompleted(string clipName)
    {
        if (clipName == "dead")
        {
            foreach (UnitSkill skill in m_FigureUnit.aSkills)
            {
                skill.Dead();
                BattleApp.aSkill.RemoveSkill(skill);
            }
            BattleApp.aBattle.SomeOneUnitDeadAniCompleted(m_FigureUnit);
        }
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
        Vector3 position = Vector2.zero;
        Logger.LogMsg("AnimationEventTriggered " + clipName + " :" + info);
        try
        {
            // On a parse failure the position stays zero after logging, so the id read from z
            // becomes 0.
            position = MathUtil.ParseVector3FromString(info);
        }
        catch (System.Exception)
        {
            Debug.LogError("ParseVector2FromString exception,    unit:" + m_FigureUnit.name + "  clipName:" + clipName + "  tag:" + info);
        }

        string skillAniName = string.Empty;
        foreach (UnitSkill skill in m_FigureUnit.aSkills)
        {
            // The (int) cast truncates z, and if several skills share the id, the last one wins.
            if (skill.aSkillConf.id == (int)position.z && skill.aSkillConf.skillAniName != string.Empty)
            {
                skillAniName = skill.aSkillConf.skillAniName;
            }
        }

        // Outside replays every event passes through.
        if (BattleApp.aBattle.IsRePlay() && skillAniName == string.Empty)
        {
            return;
        }

        AnimationEventTriggered(clipName, info, false);
    }

    /// <summary>
    /// isReplay is not read; the two-argument overload always passes false.
    /// </summary>
    public void AnimationEventTriggered(string clipName, string info, bool isReplay)
    {
        Vector3 position = Vector2.zero;
        Logger.LogMsg("AnimationEventTriggered " + clipName + " :" + info);
        try
        {
            position = MathUtil.ParseVector3FromString(info);
        }
        catch (System.Exception)
        {
            Debug.LogError("ParseVector2FromString exception,    unit:" + m_FigureUnit.name + "  clipName:" + clipName + "  tag:" + info);
        }

        switch (MathUtil.StartWith(info))
        {
            case "dead":
                foreach (UnitSkill skill in m_FigureUnit.aSkills)
                {
                    if (skill.aSkillConf.id == (int)position.z)
                    {
                        // If the matching skill does not play its skill animation, the unit
                        // finishes dying now. The method returns at the first id match either way.
                        if (!skill.CondTriggerSkillAni(position))
                        {
                            m_FigureUnit.aUnitBrain.DeadAniCompleteCallback();
                            m_FigureUnit.aUnitBrain.Dead(true);
                        }
                        return;
                    }
                }

                // No skill has the tag's id, so the unit dies at once and the id is logged.
                m_FigureUnit.aUnitBrain.DeadAniCompleteCallback();
                m_FigureUnit.aUnitBrain.Dead(true);
                Logger.LogError("the skillconf id not contain : id == " + position.z);
                break;
        }
    }

    public void DeInit()
    {
        m_FigureUnit = null;
    }
}
