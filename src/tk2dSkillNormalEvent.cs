/*
 * Drives a unit's skill from its animation. Each attack, cast, revive or lock event tag runs the
 * skill's effect at a position parsed from the tag and counts one trigger. A skill_flash tag shows
 * a colored flash animation at a parsed spot. When a clip completes, the skill ends once the count
 * passes the configured trigger count; otherwise the loop clip restarts from a configured frame
 * with this object's handlers. Skills of type 0 get their own flash animator parented to the
 * owner, created in the constructor and destroyed in DeInit.
 */
using UnityEngine;

internal class tk2dSkillNormalEvent : ITk2dAniCallback
{
    private dalmetor.dalmetorAnimator m_Tk2dAniExFlash;
    private UnitSkill m_UnitSkill;
    /// <summary>
    /// Counts effect triggers in the current skill run; it is reset when the skill ends or through
    /// ResetTriggerCount.
    /// </summary>
    private int m_TriggeredCount;

    public tk2dSkillNormalEvent(UnitSkill skill)
    {
        m_TriggeredCount = 0;
        m_UnitSkill = skill;
        InitFlash(skill);
    }

    private void InitFlash(UnitSkill skill)
    {
        if (skill.aSkillConf.skillType == 0)
        {
            m_Tk2dAniExFlash = dalmetor.dalmetorFactory.Get().CreateAnimator<dalmetor.dalmetorAnimator>("flashAnimation", 14, dalmetor.LibraryType.TK2D);
            m_Tk2dAniExFlash.Load("flashAnimation", () =>
            {
                m_Tk2dAniExFlash.aIsActive = false;
                m_Tk2dAniExFlash.aParent = m_UnitSkill.aSkillOwner.aTrans;
                // The inverse of the owner's x scale cancels the owner's scaling, so the flash
                // keeps its own size; an owner scale of 2 gives 0.5.
                m_Tk2dAniExFlash.aLocalScale = Vector3.one * (1f / m_UnitSkill.aSkillOwner.aLocalScale.x);
                m_Tk2dAniExFlash.aLocalPostion = Vector3.zero;
            });
        }
    }

    public void ResetTriggerCount()
    {
        m_TriggeredCount = 0;
    }

    public void AnimationCompleted(string clipName)
    {
        // The test is strictly greater. With skillTriggerCount 2, completions at 0, 1 or 2
        // triggers keep looping, and the first completion after the third trigger ends the skill.
        if (m_TriggeredCount > m_UnitSkill.aSkillConf.skillTriggerCount)
        {
            if (m_UnitSkill is ActiveUnitSkill)
            {
                ActiveUnitSkill activeSkill = m_UnitSkill as ActiveUnitSkill;
                if (activeSkill.IsPause)
                {
                    // A paused active skill is resumed before End runs.
                    activeSkill.ActiveSkillResume();
                }
            }

            m_TriggeredCount = 0;
            m_UnitSkill.End();

            //need to back on idle state
            if (m_UnitSkill.aSkillOwner.aUnitAttribute.aLifeState == UnitLifeState.Living)
            {
                // Only a living owner returns to idle, but the brain is told to move either way.
                m_UnitSkill.aSkillOwner.Play("idle");
            }

            m_UnitSkill.aSkillOwner.aUnitBrain.Move();
        }
        else if (!m_UnitSkill.aSkillOwner.IsPlaying(m_UnitSkill.aSkillConf.skillLoopAniName))
        {
            m_UnitSkill.aSkillOwner.PlayFromFrame(m_UnitSkill.aSkillConf.skillLoopAniName,
                                                  m_UnitSkill.aSkillConf.fromFramePlay,
                                                  dalmetor.dalmetorAnimator.WrapMode.Loop,
                                                  AnimationCompleted,
                                                  AnimationEventTriggered);
        }
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
        Logger.LogMsg("AnimationEventTriggered:" + clipName + " info:" + info + " figureId:" + m_UnitSkill.aSkillOwner.aFigureUnitCnf.id);

        Vector2 position = Vector2.zero;
        // skill_flash tags carry a color and are parsed separately below. Other tags are parsed as
        // a vector; on failure the position stays zero after logging. The Vector3 result is stored
        // in a Vector2, so its z is dropped.
        if (MathUtil.StartWith(info) != "skill_flash")
        {
            try
            {
                position = MathUtil.ParseVector3FromString(info);
            }
            catch (System.Exception)
            {
                Debug.LogError("ParseVector2FromString exception,    unit:" + m_UnitSkill.aSkillOwner.name + "  clipName:" + clipName + "  tag:" + info);
            }
        }

        switch (MathUtil.StartWith(info))
        {
            case "skill_flash":
                string color;
                MathUtil.ParseVectorAndColorFromString(info, out position, out color);
                // The flash uses the parsed x and y with a fixed z of -1.
                Vector3 flashPosition = new Vector3(position.x, position.y, -1f);
                m_Tk2dAniExFlash.aLocalPostion = flashPosition;
                m_Tk2dAniExFlash.aIsActive = true;
                m_Tk2dAniExFlash.aLayer = 14;
                // The clip name is built from the parsed color text, so a color X plays flash_X
                // once and FlashAnimationCompleted hides it again.
                m_Tk2dAniExFlash.Play("flash_" + color, dalmetor.dalmetorAnimator.WrapMode.Once, FlashAnimationCompleted);
                break;

            case "attack":
            case "cast":
                m_UnitSkill.aSkillOwner.OnTriggerSkill();
                m_UnitSkill.ExecuteImpSkill(position, m_TriggeredCount);
                // The count rises after the effect, so ExecuteImpSkill sees 0 on the first trigger
                // and 1 on the second.
                m_TriggeredCount++;
                break;

            case "revive":
                Logger.LogMsg(info);
                m_UnitSkill.aSkillOwner.OnTriggerSkill();
                if (m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    BattleFrame battleFrame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
                    battleFrame.ReviveHeroIcon(m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp);
                }
                // The owner is set back to Living before its effect runs; a left-side owner also
                // gets its hero icon revived in the battle frame.
                m_UnitSkill.aSkillOwner.aUnitAttribute.aLifeState = UnitLifeState.Living;
                m_UnitSkill.ExecuteImpSkill(position, m_TriggeredCount);
                m_TriggeredCount++;
                break;

            case "lock":
                m_UnitSkill.aSkillOwner.OnTriggerSkill();
                m_UnitSkill.ExecuteImpSkill(position, m_TriggeredCount);
                m_TriggeredCount++;
                break;
        }
    }

    public void FlashAnimationCompleted(string clipName)
    {
        m_Tk2dAniExFlash.aIsActive = false;
    }

    public void DeInit()
    {
        if (m_UnitSkill != null)
        {
            m_UnitSkill = null;
        }

        // The flash animator is destroyed too, so no flash can show after DeInit.
        if (m_Tk2dAniExFlash)
        {
            m_Tk2dAniExFlash.Destroy();
            m_Tk2dAniExFlash = null;
        }
    }
}
