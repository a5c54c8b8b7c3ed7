/*
 * Defines a skill whose animation trigger, for an owner that is not a Monster, scales the owner up
 * by 1.5, moves it to layer 14 and pauses the battle around it. Running the skill's effect, or
 * ending the skill, undoes all three and clears IsPause.
 */
using UnityEngine;

internal class ActiveUnitSkill : UnitSkill
{
	public bool IsPause
	{
		get;
		set;
	}

	public ActiveUnitSkill(SkillConfig skillCnf, BevUnit skillOwner)
		: base(skillCnf, skillOwner)
	{
	}

	protected override void OnTriggerSkillAni()
	{
		if (m_SkillOwner.aUnitAttribute.aUnitType != UnitType.Monster)
		{
			m_SkillOwner.SetUnitScale(m_SkillOwner, m_SkillOwner.BattleUnitScale * 1.5f);
			m_SkillOwner.SetMainSkillLayer(m_SkillOwner.aObj, 14);
			BattleApp.aBattle.Pause(m_SkillOwner);
		}
		BattleApp.aSkill.RemoveSkill(this);
		base.OnTriggerSkillAni();
		IsPause = true;
	}

	public override void ExecuteImpSkill(Vector2 pos, int triggerCount)
	{
		ActiveSkillResume();
		base.ExecuteImpSkill(pos, triggerCount);
	}

	public void ActiveSkillResume()
	{
		if (m_SkillOwner.aUnitAttribute.aUnitType != UnitType.Monster)
		{
			m_SkillOwner.SetUnitScale(m_SkillOwner, m_SkillOwner.BattleUnitScale);
			m_SkillOwner.SetMainSkillLayer(m_SkillOwner.aObj, 12);
			BattleApp.aBattle.Resume(m_SkillOwner);
		}
		IsPause = false;
	}

	public override void End()
	{
		base.End();
		// End resumes only while the skill is still paused, so a skill whose effect already ran
		// does not resume the battle a second time.
		if (IsPause)
		{
			ActiveSkillResume();
		}
	}
}
