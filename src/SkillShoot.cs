/*
 * Turns an effect into bullets. Execute passes CheckTrigger and picks targets, then CreateBullet
 * pairs targets with configured bullet ids and hands each bullet to the bullet manager. Damage is
 * left to the bullets, which receive this effect. Execute always records the fire offset through
 * the base call.
 */
using System;
using UnityEngine;

//子弹系统 是通过子弹飞行产生效果的技能
class SkillShoot : ImpUnitSkill {
	public const int TypeId = ( int )UnitConstValue.SkillType.Shoot;
	public SkillShoot( UnitSkill unitSkill, ImpSkillConfig impSkillConf ) : base( unitSkill, impSkillConf ) {
	}
	
	public override void Execute( Vector2 pos ) {
		if( CheckTrigger() ) {//检测技能所在帧能否执行
			CalculateAttackTarget();//计算攻击目标
			CreateBullet( pos );
		}
		base.Execute( pos );
	}
	
	/// <summary>
	/// With targetsToBullets, each target gets one bullet, cycling through bulletIds. Otherwise
	/// each bulletId fires one bullet, cycling through targets. A target that fails the trigger
	/// condition gets no bullet; a null bullet stops all remaining bullets.
	/// </summary>
	void CreateBullet( Vector2 offsetPos ) {
		if( m_SkillTargets.Count == 0 ) {
			return ;
		}
		if( m_SkillTargets[ 0 ] == null ) {
			return ;
		}
		// Target-driven: one bullet per target, with bullet ids wrapping, e.g. 3 targets and 2 ids
		// use ids 0, 1, 0; a skipped target still uses up an id.
		if( m_ImpSkillCnf.targetsToBullets ) {//creates the same bullet and attacks more than one target
			int targetIdx = 0;
			int bulletIndex=0;
			while( targetIdx < m_SkillTargets.Count ) {
				if( bulletIndex >= m_ImpSkillCnf.bulletIds.Length ) {
					bulletIndex = 0;
				}
				if( !CheckTriggerCond( m_SkillTargets[ targetIdx ] ) ) {//检测特殊面前条件
					++targetIdx;
					++bulletIndex;
					continue ;
				}
				OtherUtil.CheckCollectionContain( BulletConfig.dic, m_ImpSkillCnf.bulletIds[ bulletIndex ] );
				BaseBullet bullet = CreateBulletPos( m_SkillTargets[ targetIdx ],
				                                     BulletConfig.dic[ m_ImpSkillCnf.bulletIds[ bulletIndex ] ],
				                                     bulletIndex,
				                                     offsetPos );
				if( bullet == null ) {
					Logger.LogWarning( ( "the bullet is null bulletTypeid:" 
					                    + BulletConfig.dic[ m_ImpSkillCnf.bulletIds[ bulletIndex ] ].bulletTypeId )
					                 );
					// A null bullet ends the whole volley, not just this pair.
					return ;
				}
				BattleApp.aBullet.AddBullet( bullet );
				++targetIdx;
				++bulletIndex;
			}
		}
		else {//creates a different bullet and inflicts a blow
			// Id-driven: one bullet per id, with targets wrapping, e.g. 3 ids and 2 targets aim at
			// targets 0, 1, 0.
			int bulletIndex = 0;
			int targetIdx = 0;
			while( bulletIndex < m_ImpSkillCnf.bulletIds.Length ) {
				if( m_SkillTargets.Count == 0 ) {
					break;
				}
				if( targetIdx >= m_SkillTargets.Count ) {//弹道数比目标更多 比目标多时 目标会轮流被攻击
					targetIdx = 0;
				}
				if( !CheckTriggerCond( m_SkillTargets[ targetIdx ] ) ) {//检测特殊面前条件
					++targetIdx;
					++bulletIndex;
					continue ;
				}
				OtherUtil.CheckCollectionContain( BulletConfig.dic, m_ImpSkillCnf.bulletIds[ bulletIndex ] );
				BaseBullet bullet = CreateBulletPos( m_SkillTargets[ targetIdx ],
				                                     BulletConfig.dic[ m_ImpSkillCnf.bulletIds[ bulletIndex ] ],
				                                     bulletIndex,
				                                     offsetPos );
				if( bullet == null ) {
					Logger.LogWarning( ( "the bullet is null bulletTypeid:"
					                    + BulletConfig.dic[ m_ImpSkillCnf.bulletIds[ bulletIndex ] ].bulletTypeId )
					                 );
					return ;
				}
				BattleApp.aBullet.AddBullet( bullet );
				++bulletIndex;
				++targetIdx;
			}
		}
	}

	BaseBullet CreateBulletPos( BevUnit target, BulletConfig bulletConf, int idx, Vector2 offsetPos ) {                       
		float unitDir = ( ( m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ) ? -1.0f : 1.0f );
		// The offset is given in the owner's local space and is converted here to a world fire
		// point.
		Vector2 firePos = m_UnitSkill.aSkillOwner.aTrans.localToWorldMatrix.MultiplyPoint( offsetPos );
		Vector2 destPos = Vector2.zero;
		switch( ( TrajectoryTargetType )bulletConf.bulletTargetType ) {
		// Homing: the target unit is passed, and the destination is just the fire point.
		case TrajectoryTargetType.LockTarget:		//tracked bullets
			destPos = firePos;
			return Factory.CreateBullet( target,
			                             destPos,
			                             firePos,
			                             bulletConf,
			                             this,
			                             null
			                           );//手动创建子弹

		// Fixed point: the destination is the target's anchor point in world space, and no unit is
		// passed.
		case TrajectoryTargetType.FireTargetPos:	// 直线弹道
			Vector2 anchorOffset = OtherUtil.GetUnitAnchorOffset( target, bulletConf.anchorType );
			destPos = target.aTrans.localToWorldMatrix.MultiplyPoint( anchorOffset );
			return Factory.CreateBullet( null,
			                             destPos,
			                             firePos,
			                             bulletConf,
			                             this,
			                             null
			                           );//手动创建子弹
		
		// Direction: no unit is passed, and the destination is just the fire point.
		case TrajectoryTargetType.Direction:	//方向弹道 
			destPos = firePos;
			return Factory.CreateBullet( null,
			                             destPos,
			                             firePos,
			                             bulletConf,
			                             this,
			                             null
			                           );//手动创建子弹
		// An unknown type yields null, which makes CreateBullet stop the volley.
		default:
			Debug.LogError( "trajectoryTargetType error" );
			return null;
		}
	}
}
