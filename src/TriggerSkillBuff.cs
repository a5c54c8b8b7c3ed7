/*
 * Event-fired buff effect holding its own trigger position and targets. Advanced configs re-select
 * targets around that position, and other configs keep the constructor's list.
 */
using System.Collections.Generic;
using UnityEngine;

//被动型 Resurge型
class TriggerSkillBuff : SkillBuff {
	/// <summary>
	/// new hides SkillBuff.TypeId, so each class exposes its own skill type.
	/// </summary>
	public new const int TypeId = ( int )UnitConstValue.SkillType.TriggerResurge;
	Vector3 m_SkillTriggerPos;
	public TriggerSkillBuff( UnitSkill unitSkill, ImpSkillConfig impSkillConf, Vector3 skillTriggerPos, List<BevUnit> targets  ) : base( unitSkill, impSkillConf ) {
		m_SkillTriggerPos = skillTriggerPos;
		m_SkillTargets = targets;
	}
	
	protected override void CalculateAttackTarget() {
		if( m_ImpSkillCnf.isAdvanceImpSkill ) {
			OtherUtil.CheckCollectionContain( TargetSelectorConfig.dic, m_ImpSkillCnf.targetSelectorId );
			m_SkillTargets = UnitBrainAssist.GetAttackTargets( TargetSelectorConfig.dic[ m_ImpSkillCnf.targetSelectorId ], m_UnitSkill.aSkillOwner, m_SkillTriggerPos );
		}
	}
	
	/// <summary>
	/// Every target that meets the trigger condition gets one OnHurt, which attaches all buffs.
	/// </summary>
	protected override void CreateBuff() {
		if( BattleApp.aBattle.IsRePlay() ) {
			return ;
		}
		for( int targetIdx = 0; targetIdx < m_SkillTargets.Count; ++targetIdx ) {//一个目标附加所有buff
			if( !CheckTriggerCond( m_SkillTargets[ targetIdx ] ) ) {
				continue ;
			}
			// Every target's buffs get the stored trigger position, where SkillBuff passes each
			// target's own position; a replay creates nothing.
			OnHurt( m_SkillTargets[ targetIdx ], m_SkillTriggerPos );
		}
	}
}
