/*
 * Event-fired HP/EP effect. After the frame check, every target in the list gets one OnHurt, with
 * no trigger-condition filter. Advanced configs re-select targets around the stored trigger
 * position. Other configs keep the constructor's list rather than the owning skill's targets.
 */
using System.Collections.Generic;
using UnityEngine;

//被动型 回血系 
class TriggerRegulationHpEpSkill : ImpUnitSkill {

	Vector2 m_SkillTriggerPos;
	public TriggerRegulationHpEpSkill( UnitSkill unitSkill, ImpSkillConfig impSkillConf, Vector2 skillTriggerPos, List<BevUnit> targets  ) : base( unitSkill, impSkillConf ) {
		m_SkillTriggerPos = skillTriggerPos;
		m_SkillTargets = targets;
	}
	
	public override void Execute( Vector2 pos ) {

		if( CheckTrigger() ) {//检测技能所在帧能否执行
			CalculateAttackTarget();//计算攻击目标

			foreach( BevUnit beAttacker in m_SkillTargets ) {//对所有目标执行攻击					
				OnHurt( beAttacker );
			}

		}
	}

	protected override void CalculateAttackTarget() {
		if( m_ImpSkillCnf.isAdvanceImpSkill ) {
			OtherUtil.CheckCollectionContain( TargetSelectorConfig.dic, m_ImpSkillCnf.targetSelectorId );
			m_SkillTargets = UnitBrainAssist.GetAttackTargets( TargetSelectorConfig.dic[ m_ImpSkillCnf.targetSelectorId ], m_UnitSkill.aSkillOwner, m_SkillTriggerPos );
		}
	}
}
