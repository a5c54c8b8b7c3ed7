using System;
using UnityEngine;

//一般系 对技能目标产生倍击，利用UnitBrain上的函数 
class NormalSkill : ImpUnitSkill {
	public NormalSkill( UnitSkill unitSkill, ImpSkillConfig impSkillConf ) : base( unitSkill, impSkillConf ) {
	}
	
	public override void Execute( Vector2 pos ) {
		if( CheckTrigger() ) {//检测技能所在帧能否执行
			CalculateAttackTarget();//计算攻击目标
			if( m_SkillTargets.Count != 0 ) {
				if( m_SkillTargets[ 0 ] != null ) {
					CreateBeHit();
				}
			}
		}
		base.Execute( pos );
	}
	
	/// <summary>
	/// With targetsToBeHits, each target gets one hit effect, cycling through beHitIds. Otherwise
	/// each beHitId creates one hit, cycling through targets. In both modes a target that fails the
	/// trigger condition gets no hit, and a hit id of type 0 shows no effect but still hurts.
	/// </summary>
	void CreateBeHit() {
		if( m_ImpSkillCnf.targetsToBeHits ) {
			int targetIdx = 0;
			int beHitIdx = 0;
			while( targetIdx < m_SkillTargets.Count ) {//creates blows the effect on the skill target and when an aim more than that moves it to the effect and inflicts a blow on it
				if( beHitIdx >= m_ImpSkillCnf.beHitIds.Length ) {
					beHitIdx = 0;
				}
				if( !CheckTriggerCond( m_SkillTargets[ targetIdx ] ) ) {//检测特殊面前条件
					++targetIdx;
					++beHitIdx;
					continue ;
				}
				OtherUtil.CheckCollectionContain( BeHitConfig.dic, m_ImpSkillCnf.beHitIds[ beHitIdx ] );
				BeHit beHit = Factory.CreateBeHit( m_SkillTargets[ targetIdx ],
				                                   BeHitConfig.dic[ m_ImpSkillCnf.beHitIds[ beHitIdx ] ]
				                                 );
				if( beHit == null ) {
					Debug.LogError( "the hit is null BeHitConfig id:" + m_ImpSkillCnf.beHitIds[ beHitIdx ] );
				}
				else {
					BattleApp.aBeHit.AddHit( beHit );
					// Init runs before OnHurt so the effect exists when damage is applied.
					beHit.Init();//BeHurt is done
				}
				OnHurt( m_SkillTargets[ targetIdx ] );
				++targetIdx;
				++beHitIdx;
			}
		}
		else {
			int beHitIdx = 0;	
			int targetIdx = 0;
			while( beHitIdx < m_ImpSkillCnf.beHitIds.Length ) {//creates the hit more than the effects and inflicts a blow on more than one target
				if( m_SkillTargets.Count == 0 ) {
					break;
				}
				if( targetIdx >= m_SkillTargets.Count ) {
					targetIdx = 0;
				}
				if( !CheckTriggerCond( m_SkillTargets[ targetIdx ] ) ) {
					++beHitIdx;
					++targetIdx;
					continue ;
				}
				OtherUtil.CheckCollectionContain( BeHitConfig.dic, m_ImpSkillCnf.beHitIds[ beHitIdx ] );
				BeHit beHit = Factory.CreateBeHit( m_SkillTargets[ targetIdx ],
				                                   BeHitConfig.dic[ m_ImpSkillCnf.beHitIds[ beHitIdx ] ]
				                                 );
				if( beHit == null ) {
					Debug.LogError( "the hit is null BeHitConfig id:" + m_ImpSkillCnf.beHitIds[ beHitIdx ] );
				}
				else {
					BattleApp.aBeHit.AddHit( beHit );
					beHit.Init();//BeHurt is done
				}
				OnHurt( m_SkillTargets[ targetIdx ] );
				++beHitIdx;
				++targetIdx;
			}
		}
	}
}
