/*
 * Normal effect fired by an event, with its own position and targets. Advanced configs re-select
 * targets around the stored trigger position. Other configs keep the list given to the constructor
 * instead of the owning skill's targets.
 */
using System.Collections.Generic;
using UnityEngine;

//被动型 一般系 
class TriggerNormalSkill : NormalSkill {

	Vector2 m_SkillTriggerPos;
	public TriggerNormalSkill( UnitSkill unitSkill, ImpSkillConfig impSkillConf, Vector2 skillTriggerPos, List<BevUnit> targets  ) : base( unitSkill, impSkillConf ) {
		m_SkillTriggerPos = skillTriggerPos;
		m_SkillTargets = targets;
	}
	
	protected override void CalculateAttackTarget() {
		if( m_ImpSkillCnf.isAdvanceImpSkill ) {
			OtherUtil.CheckCollectionContain( TargetSelectorConfig.dic, m_ImpSkillCnf.targetSelectorId );
			m_SkillTargets = UnitBrainAssist.GetAttackTargets( TargetSelectorConfig.dic[ m_ImpSkillCnf.targetSelectorId ], m_UnitSkill.aSkillOwner, m_SkillTriggerPos );
		}
	}
}
