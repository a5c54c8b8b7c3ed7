using UnityEngine;

//buff系技能 附加buff的技能
class SkillBuff : ImpUnitSkill {
	public const int TypeId = ( int )UnitConstValue.SkillType.Resurge;
	public SkillBuff( UnitSkill unitSkill, ImpSkillConfig impSkillConf ) : base( unitSkill, impSkillConf ) {
	}
	
	public override void Execute( Vector2 pos ) {
		if( CheckTrigger() ) {//检测技能所在帧能否执行
			CalculateAttackTarget();//计算攻击目标
			CreateBuff();
		}
		base.Execute( pos );
	}

	/// <summary>
	/// The target's own position is passed as the trigger position for its buffs. A target that
	/// fails the trigger condition is skipped.
	/// </summary>
	protected virtual void CreateBuff() {
		if( BattleApp.aBattle.IsRePlay() ) {
			return ;
		}
		for( int targetIdx  = 0; targetIdx < m_SkillTargets.Count; ++targetIdx ) {//一个目标附加所有buff
			if( !CheckTriggerCond( m_SkillTargets[ targetIdx ] ) ) {//检测特殊面前条件
				continue ;
			}
			OnHurt( m_SkillTargets[ targetIdx ], m_SkillTargets[ targetIdx ].aPostion );
			
		}
	}
}
