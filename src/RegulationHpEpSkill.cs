/*
 * After the frame check, calls OnHurt once on each computed target with no trigger-condition
 * filter; SkillFormula decides whether that heals or damages.
 */
using UnityEngine;

//回血 是一种技能触发后会加血的特殊技能
class RegulationHpEpSkill : ImpUnitSkill {
	public RegulationHpEpSkill( UnitSkill unitSkill, ImpSkillConfig impSkillConf ) : base( unitSkill, impSkillConf ) {
	}
	
	public override void Execute( Vector2 pos ) {
		if( CheckTrigger() ) {//检测技能所在帧能否执行
			CalculateAttackTarget();//计算攻击目标

			foreach( BevUnit beAttacker in m_SkillTargets ) {//对所有目标执行攻击					
				OnHurt( beAttacker );
			}

		}
	}
}
