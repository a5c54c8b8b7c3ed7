/*
 * Event-fired bullet effect with its own trigger position, targets and exclusion list. Advanced
 * configs re-select targets around that position and pass the exclusion list to the selector.
 * Other configs keep the constructor's targets.
 */
using System.Collections.Generic;
using UnityEngine;

//被动型 子弹系 SKILL_GAIN
class TriggerSkillShoot : SkillShoot {
	public new const int TypeId = ( int )UnitConstValue.SkillType.TriggerShoot;
	Vector2 m_SkillTriggerPos;
	public TriggerSkillShoot( UnitSkill unitSkill, ImpSkillConfig impSkillConf, Vector2 skillTriggerPos, List<BevUnit> targets, List<BevUnit> exceptTargets  ) : base( unitSkill, impSkillConf ) {
		m_SkillTriggerPos = skillTriggerPos;
		m_SkillTargets = targets;
		m_ExceptTargets = exceptTargets;
	}
	
	protected override void CalculateAttackTarget() {
		if( m_ImpSkillCnf.isAdvanceImpSkill ) {
			OtherUtil.CheckCollectionContain( TargetSelectorConfig.dic, m_ImpSkillCnf.targetSelectorId );
			m_SkillTargets = UnitBrainAssist.GetAttackTargets( TargetSelectorConfig.dic[ m_ImpSkillCnf.targetSelectorId ], m_UnitSkill.aSkillOwner, m_SkillTriggerPos, m_ExceptTargets );
		}
	}
}
