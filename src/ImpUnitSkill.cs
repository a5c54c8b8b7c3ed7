/*
 * Applies one configured effect of a unit's skill. Subclasses override Execute to pass
 * CheckTrigger, pick targets with CalculateAttackTarget, then spawn hits, bullets or buffs that
 * call OnHurt per target. OnHurt resolves dodge and damage through SkillFormula, applies life
 * steal and the HP and EP changes to target and owner, and may roll buffs onto a surviving target.
 * m_TriggerCount links CheckTrigger to End, which must run between uses for a frame-gated effect
 * to fire again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;


//技能执行
class ImpUnitSkill
{

	protected ImpSkillConfig m_ImpSkillCnf;
	protected UnitSkill m_UnitSkill = null;
	protected List<BevUnit> m_SkillTargets;	//技能目标
	protected List<BevUnit> m_ExceptTargets;//技能不能攻击目标
	protected ImpSkillTriggerCondtion m_SkillTriggerCond = null;//技能触发条件
	/// <summary>
	/// Counts CheckTrigger calls since the last End, and only while sinceFrameTrigger is nonzero.
	/// </summary>
	protected int m_TriggerCount;//技能的ImpUnitSkill被技能调用的次数
	Vector2 m_TriggerOffset;

	public ImpUnitSkill( UnitSkill unitSkill, ImpSkillConfig impSkillConf  )  {
		m_UnitSkill = unitSkill;
		m_ImpSkillCnf = impSkillConf;
		// With no matching condition config m_SkillTriggerCond stays null, and CheckTriggerCond
		// then passes every target.
		if( ImpSkillTriggerCondtionConfig.dic.ContainsKey( impSkillConf.ImpSkillTriggerCondtionId ) ) {
			m_SkillTriggerCond = new ImpSkillTriggerCondtion( ImpSkillTriggerCondtionConfig.dic[ impSkillConf.ImpSkillTriggerCondtionId ] );
		}
	} 

	public ImpSkillConfig aImpSkillCnf {
		get { return m_ImpSkillCnf; }
	}

	public List<BevUnit> aSkillTargets {
		get { return m_SkillTargets; }
	}

	public List<BevUnit> aExceptTargets {
		get { return m_ExceptTargets; }
	}

	public UnitSkill aUnitSkill {
		get { return m_UnitSkill; }
	}

	public UnityEngine.Vector2 aTriggerOffset {
		get { return m_TriggerOffset; }
	}

	public virtual void Execute() {
		Execute( Vector2.zero );
	} 

	/// <summary>
	/// Overrides that call this do so after their own work, so the offset is recorded even when
	/// CheckTrigger fails.
	/// </summary>
	public virtual void Execute( Vector2 pos ) {
		m_TriggerOffset = pos;
	}//执行技能

	/// <summary>
	/// With sinceFrameTrigger 0 every call passes; otherwise only call number sinceFrameTrigger+1
	/// since End passes, e.g. with 2 the first two calls fail, the third passes and later ones fail
	/// until End resets the count.
	/// </summary>
	protected bool CheckTrigger() {
		if( m_ImpSkillCnf.sinceFrameTrigger != 0 ) {
			m_TriggerCount++;
			if( m_ImpSkillCnf.sinceFrameTrigger != ( m_TriggerCount - 1 ) ) {
				return false;
			}
		}
		return true;
	}//检测是否可以执行技能

	
	/// <summary>
	/// Advanced effects select their own targets around the owner's position; others reuse the
	/// owning skill's target list.
	/// </summary>
	protected virtual void CalculateAttackTarget() {
		if( m_ImpSkillCnf.isAdvanceImpSkill ) {
			OtherUtil.CheckCollectionContain( TargetSelectorConfig.dic, m_ImpSkillCnf.targetSelectorId );
			m_SkillTargets = UnitBrainAssist.GetAttackTargets( TargetSelectorConfig.dic[ m_ImpSkillCnf.targetSelectorId ],  m_UnitSkill.aSkillOwner, m_UnitSkill.aSkillOwner.aPostion );
		}
		else {
			m_SkillTargets = m_UnitSkill.aSkillTargets;
		}
	}

	protected bool CheckTriggerCond( BevUnit target ) {
		if( m_SkillTriggerCond != null ) {
			return m_SkillTriggerCond.CheckTriggerCond( target );
		}
		return true;
	}

	/// <summary>
	/// If the target cannot receive hurt from this skill, the first harmful buff ends the loop, so
	/// later buffs in the list are not attached either; in a replay nothing is attached.
	/// </summary>
	void AttachBuff( BevUnit beAttacker, Vector3 skillTriggerPos ) {
		if( BattleApp.aBattle.IsRePlay() ) {
			return ;
		}
		if( m_ImpSkillCnf.buffIds != null ) {
			foreach( int buffId in m_ImpSkillCnf.buffIds ) {
				Logger.LogMsg( ( "attach buffId :" + buffId ) );
				OtherUtil.CheckCollectionContain( BuffConfig.dic, buffId );
				if( !UnitBrainAssist.CheckReceiveHurt( beAttacker, m_UnitSkill ) && !BuffConfig.dic[ buffId ].isHelpFulBuff ) {
					return ;
				}

				Buff buff = Factory.CreateBuff( beAttacker,
				                                this,
				                                BuffConfig.dic[ buffId ],
				                                skillTriggerPos,
				                                null
				                              );
				if( buff == null ) {
					Logger.LogWarning( ( "the buff is null BuffConfig id:" + buffId ) );
				}
			}
		}
	}//给目标附加buff

	public void OnHurt( List<BevUnit> beAttackers ) {
		foreach( BevUnit beAttacker in beAttackers ) {//对所有目标执行攻击
			OnHurt( beAttacker, Vector2.zero );
		}
	}

	public void OnHurt( BevUnit target ) {
		OnHurt( target, Vector2.zero );
	}

	public void OnHurt( BevUnit target, Vector3 skillTriggerPos ) {//技能执行者 技能所有者 执行
		if( BattleApp.aBattle.IsRePlay() ) {
			return ;
		}
		if( target == null ) {
			Logger.LogError( "beAttacker is null" );
		}

		BattleInitConfig battleConf = BattleInitConfig.arr[0];
		SkillConfig skillConf = m_UnitSkill.aSkillConf;
		ImpSkillConfig impSkillConf = aImpSkillCnf;


		bool isSkillBuff = ( this is SkillBuff );
		// Attack EP goes to the owner once per use: this is true after the first OnHurt of the
		// use, and always true for Advanced skills.
		bool isEpCalced = m_UnitSkill.EPCalced || m_UnitSkill.aSkillConf.skillType == ( int )UnitConstValue.SkillType.Advanced;

		double selfHp = 0;
		double selfEP = 0;

		double hp = 0;
		double ep = 0;
	
		bool isDodge = SkillFormula.IsDodge( this, m_UnitSkill.aSkillOwner, target ); //dodge
		// The dodge text is skipped for buff effects and self hits, but the dodge still zeroes the
		// amount below.
		if( isDodge && !isSkillBuff && m_UnitSkill.aSkillOwner != target ) {
			BattleApp.aBattle.atk2dBattleFrame.ShowText( target, 
			                                      BattleJumpTextConfig.dic[ 9 ].desc,
			                                      BattleJumpTextConfig.dic[ 9 ].texIdx,
			                                      Vector3.one * 0.5f,
			                                      LanguageType.Chinese );
		}

		bool isCrt = false;
		// Negative skillProp means damage and positive means healing; a dodge, and the avoid buffs
		// below for the matching damage type, zero it.
		double skillProp = SkillFormula.GetDamage( this, m_UnitSkill.aSkillOwner, target, out isCrt );	//发生战斗时的伤害计算
		if( isDodge ) {
			skillProp = 0.0;
		}
		if( m_UnitSkill.aSkillConf.skillPropType == ( double )UnitConstValue.SkillPropType.Mag ) {//魔法
			if( BattleApp.aBuff.CheckBuffState( target, BuffStateType.MagAvoid ) ) {
				skillProp = 0.0;
			}
		}
		else {
			if( BattleApp.aBuff.CheckBuffState( target, BuffStateType.PhyAvoid ) ) {
				skillProp = 0.0;
			}
		}//完全无视魔法伤害 完全无视物理伤害
		hp += skillProp;
		// A damaged target gains the battle's beat EP plus this effect's targetEPRet.
		if(skillProp<0) {
			ep  += battleConf.beatEP;

			ep+=impSkillConf.targetEPRet;//EP retention quantity
		}
		// skillProp is negative here, so vam comes out negative and selfHp -= vam heals the owner;
		// e.g. damage -100, VAM 50 and constant 50 give vam -50, a 50 HP heal, while a positive
		// skillVam such as 0.2 replaces it with -20, a 20 HP heal.
		if( skillProp < 0 ) {//Based on the amount of the skill fluctuation, the increase and decrease in the VAM is calculated
			if( m_UnitSkill.aSkillConf.skillPropType == ( double )UnitConstValue.SkillPropType.Phy ) {
			//定义物理带吸血效果的怪时 吸血率即为该怪物的全体吸血属性 
				double vam = SkillFormula.GetProp( m_UnitSkill.aSkillOwner, UnitProp.PropDef.VAM );
				if( vam > 0 ) {
					vam = skillProp * vam / ( vam + SkillFormula.GetConst( ( int )UnitConstValue.FightConstType.GPMA_VAM_constant ) );
				}

				if( impSkillConf.skillVam > 0 ) {
					vam = impSkillConf.skillVam * skillProp ;
				}

				selfHp -= vam;
			}
			else {
			//発動スキルが魔法系の時にはスキル時VAM×此魔法の補正値を合計したもののVAM吸収率となる
				double vam = SkillFormula.GetProp( m_UnitSkill.aSkillOwner, UnitProp.PropDef.VAM ) + SkillFormula.GetProp( m_UnitSkill.aSkillOwner, UnitProp.PropDef.CUR_VAM_SKILL );
				// Magic hits add CUR_VAM_SKILL to VAM before the same scaling.
				if( vam > 0 ) {
					vam = skillProp * vam / ( vam + SkillFormula.GetConst( ( int )UnitConstValue.FightConstType.GPMA_VAM_constant ) );
				}

				if( impSkillConf.skillVam > 0 ) {
					vam = impSkillConf.skillVam * skillProp ;
				}

				selfHp -= vam;
			}
		}

		//目标死亡EP计算
		if( ( hp + target.aUnitAttribute.aUnitProp.CurHP ) <= 0 && !target.GetDeadState() ) {//死亡
			BattleApp.aBattle.atk2dBattleFrame.ShowText( m_UnitSkill.aSkillOwner, 
			                                      BattleJumpTextConfig.dic[ 1 ].desc,
			                                      BattleJumpTextConfig.dic[ 1 ].texIdx,
			                                      Vector3.one * 0.5f,
			                                      LanguageType.Chinese );

			selfEP += battleConf.killEP;
		}

		// Non-active skills earn attack EP on the first hit of a use and skillEPRet on every hit.
		if( !( m_UnitSkill is ActiveUnitSkill ) ) {//非主动技能
			if( !isEpCalced) {//非技能书的技能
				selfEP += battleConf.attEP;
			}
			selfEP += impSkillConf.skillEPRet;//EP retention quantity
		}

		//属性改变
		if( ( hp + target.aUnitAttribute.aUnitProp.CurHP ) > 0 && !isDodge ) {//Trigger it if it doesn't die and do not avoid.
			m_UnitSkill.aSkillOwner.TriggerPassivitySkill( this );

			int targetLv = target.aUnitAttribute.aUnitProp.Level;
			int skillreLv = m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv( skillConf.id );
			// Buff hit chance falls as the target's level exceeds the skill level, e.g. levels 10
			// and 5 with a Rurray constant of 20 give 1 - 5/20 = 0.75; a configured buffHitRate
			// above 0 replaces it.
			double buffHitRate = 1 - Math.Max( 0, ( targetLv - skillreLv ) / SkillFormula.GetConst( ( int )UnitConstValue.FightConstType.Rurray ) );
			if( impSkillConf.buffHitRate > 0 ) {
				buffHitRate = impSkillConf.buffHitRate;
			}

			if( UnityEngine.Random.Range( 0.0f, 1.0f ) < buffHitRate ) {
				AttachBuff( target, skillTriggerPos );
			}
		}

		// Damage goes through BeHurted as a positive amount; heals and zero amounts take ChangeHp,
		// which skips 0.
		if( !isDodge && skillProp < 0 ) {
			target.aUnitBrain.BeHurted( ( int )( -skillProp ), m_UnitSkill.aSkillOwner, this, isCrt );
		}
		else {
			ChangeHp( ( int )hp, target, isCrt );
		}

		// The owner's life steal is applied only when it hit another unit.
		if( m_UnitSkill.aSkillOwner != target ) {
			ChangeHp( ( int )selfHp, m_UnitSkill.aSkillOwner, false );
		}

		double skillSelfEP = selfEP + m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.CurEP;
		m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.CurEP = Math.Min( UnitProp.MAX_EP, ( skillSelfEP>0 ) ? skillSelfEP : 0 );//EP change of the skill owner

		double newEP = ep + target.aUnitAttribute.aUnitProp.CurEP;
		// A target with no HP left is set to 0 EP; otherwise its EP is capped at MAX_EP.
		target.aUnitAttribute.aUnitProp.CurEP = Math.Min( UnitProp.MAX_EP, ( target.aUnitAttribute.aUnitProp.CurHP>0 ) ? newEP : 0 );//EP change of the target

		m_UnitSkill.EPCalced = true;
	}//技能命中目标后的处理，一个接因为技能产生的效果 

	void ChangeHp( int point, BevUnit target, bool isCrt ) {//立刻生效
		if( point == 0 ) {
			return ;
		}
		target.aUnitBrain.ChangeHp( point, isCrt );
	}//直接修改血量值

	public void End() {
		m_TriggerCount = 0;
	}//技能收尾处理后清0
	
	/// <summary>
	/// Drops the references held for a use; m_TriggerCount is reset only by End.
	/// </summary>
	public void Destroy() {
		if( m_UnitSkill != null ) {
			m_UnitSkill = null;
		}

		if( m_SkillTargets != null ) {
			m_SkillTargets.Clear();
			m_SkillTargets = null;
		}
		
		if( m_ExceptTargets != null ) {
			m_ExceptTargets.Clear();
			m_ExceptTargets = null;
		}
	}

}
