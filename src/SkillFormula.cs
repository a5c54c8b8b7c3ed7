/*
 * Battle formulas over unit stats: GetProp sums a unit's base stat with its buff contributions,
 * and GetConst reads a fight constant, falling back to 0. IsDodge and GetDamage build on these for
 * OnHurt; GetDamage returns a negative value for damage and a positive one for healing, and
 * reports crits through its out flag.
 */
using UnityEngine;
using System;

//战斗公式
class SkillFormula  {
	public SkillFormula() {
	}

	public static double GetProp( BevUnit unit, UnitProp.PropDef pt ) {
		return ( BattleApp.aBuff.GetBuffAttriValue( unit, pt ) + unit.aUnitAttribute.aUnitProp.GetProp( pt ) );
	}

	public static double GetConst( int constID ) {
		return ( ( FightConstParam.dic.ContainsKey( constID ) ) ? FightConstParam.dic[ constID ].constparameter : 0 );
	}

	/// <summary>
	/// Units on the same side never dodge each other. Otherwise dodge chance is DOG/(DOG + constant
	/// 8), e.g. DOG 50 and a constant of 150 give 0.25; with the constant missing, any positive DOG
	/// always dodges.
	/// </summary>
	public static bool IsDodge( ImpUnitSkill impSkill, BevUnit unit, BevUnit target  ) {
		if( target.aUnitAttribute.aUnitLOR == unit.aUnitAttribute.aUnitLOR ) {
			return false;
		}
		double dog = GetProp( target, UnitProp.PropDef.DOG );
		return ( UnityEngine.Random.Range( 0.0f, 1.0f ) < ( dog / ( dog + GetConst( 8 ) ) ) );
	}

	public static double GetDamage( ImpUnitSkill impSkill, BevUnit unit, BevUnit target, out bool crt ) {
		crt = false;
		ImpSkillConfig impSkillConf = impSkill.aImpSkillCnf;
		SkillConfig skillConf = impSkill.aUnitSkill.aSkillConf;
		int skillLevel = unit.aUnitAttribute.aUnitProp.GetSkillLv( skillConf.id );
		double skillProp = 0.0f;
		// Resurge skills roll their own dodge and return 0 on success, then deal physical damage
		// that ignores skill level and the config multipliers.
		if( skillConf.skillType == ( int )UnitConstValue.SkillType.Resurge ) {//HP restoring skill	
			//ドッジ累积天赋(迴避系天赋)を持っている時に ドッジを無視して申出天赋を受けるのは 申出系だけである
			if( IsDodge( impSkill, unit, target ) ) {//纠正一下 申出系
				return  0;
			}
			double crtValue = GetProp( unit, UnitProp.PropDef.CRT_PHY );
			bool isCrt = ( UnityEngine.Random.Range( 0.0f, 1.0f ) < ( crtValue / ( crtValue + GetConst( 3 ) ) ) );
			crt = isCrt;
			
			double atkPhyProp = GetProp( unit, UnitProp.PropDef.ATK_PHY );
			double defPhyProp = GetProp( target, UnitProp.PropDef.DEF_PHY );
			double negPhyProp = GetProp( unit, UnitProp.PropDef.NEG_PHY );
			double curPhyAtkNor = GetProp( unit, UnitProp.PropDef.CUR_ATK_NOR );
			// atk²/(atk + def - neg*constant 1), with the denominator floored at half atk, which
			// caps the base at twice atk; e.g. atk 100, def 50 and neg 0 give 10000/150 ≈ 66.7
			// before CUR_ATK_NOR is added.
			double skillPhyHurtPro = atkPhyProp * atkPhyProp / Math.Max( 0.5 * atkPhyProp, ( atkPhyProp + ( defPhyProp - negPhyProp * GetConst( 1 ) ) ) ) + curPhyAtkNor;
			skillProp = skillPhyHurtPro;
			if( isCrt ) {
				skillProp *= GetConst( 2 );
			}
			skillProp = -skillProp;
		}
		else if( impSkillConf.skillAddHp ) {//the magic fluctuation where HP is raised with magic

			double atkMagValue = GetProp( unit, UnitProp.PropDef.ATK_MAG );
			double hpHealValue = GetProp( unit, UnitProp.PropDef.HP_HEAL );
			// Heal: (skillConst*ATK_MAG + skillBaseHurt + (level-1)*skillPerValue +
			// CUR_ATK_HEAL)*(1+HP_HEAL), and it is never a crit; e.g. 1.5*100 + 20 + 2*10 + 0 =
			// 190, which times 1.1 is 209.
			double magicSkillHealValue = GetProp( unit, UnitProp.PropDef.CUR_ATK_HEAL );
			//magic restoring 
			skillProp = ( impSkillConf.skillConst * atkMagValue + impSkillConf.skillBaseHurt + ( skillLevel - 1 ) * impSkillConf.skillPerValue + magicSkillHealValue ) * ( 1 + hpHealValue );
		}
		else {//radical skill
			bool isMagSkill = ( skillConf.skillPropType == ( int )UnitConstValue.SkillPropType.Mag );
			
			double crtValue = GetProp( unit, ( UnitProp.PropDef )( isMagSkill ? UnitProp.PropDef.CRT_MAG : UnitProp.PropDef.CRT_PHY ) );
			bool isCrt = ( UnityEngine.Random.Range( 0.0f, 1.0f ) < ( crtValue / ( crtValue + GetConst( isMagSkill ? 5 : 3 ) ) ) );
			crt = isCrt;
			double atkValue = GetProp( unit, ( UnitProp.PropDef )( isMagSkill ? UnitProp.PropDef.ATK_MAG : UnitProp.PropDef.ATK_PHY ) );
			double defValue = GetProp( target, ( UnitProp.PropDef )( isMagSkill ? UnitProp.PropDef.DEF_MAG : UnitProp.PropDef.DEF_PHY ) );
			double negValue = GetProp( unit, ( UnitProp.PropDef )( isMagSkill ? UnitProp.PropDef.NEG_MAG : UnitProp.PropDef.NEG_PHY ) );
			double curATKSkill = GetProp( unit, UnitProp.PropDef.CUR_ATK_SKILL );
			// Defence after the NEG reduction counts only when positive, and the total floors at
			// 0; e.g. skillConst 1, atk 100, def 60, neg 0 and base 10 at level 1 give 50.
			// CUR_ATK_SKILL adds only to a nonzero result, and a crit multiplies by constant 4.
			skillProp = Math.Max( 0, impSkillConf.skillConst * atkValue
			                         - Math.Max( 0, defValue - negValue * GetConst( 6 ) ) 
			                         + impSkillConf.skillBaseHurt + ( skillLevel - 1 ) * impSkillConf.skillPerValue );

			if( skillProp > 0 ) {
				skillProp += curATKSkill;
			}
			
			if( isCrt ) {
				skillProp *= GetConst( 4 );
			}
			
			skillProp = -skillProp;
		}
		return skillProp;
	}

	public static void CalcBuffDamage( Buff buff, BevUnit unit, BevUnit target ) {
		BuffAttriFuncConfig buffAttriFunConf = buff.aBuffAttriFuncConf;
		if( buffAttriFunConf != null ) {
			int skillId = buff.aImpUnitSkill.aUnitSkill.aSkillConf.id;
			int skillLv = buff.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv( skillId );
			if( buffAttriFunConf.propType == ( int )UnitProp.PropDef.DOT ) {//DOT
				double baseIncreaseVal = buffAttriFunConf.propBaseValue + ( skillLv - 1 ) * buffAttriFunConf.propGrownValue;
			}
			else if( buffAttriFunConf.propType == ( int )UnitProp.PropDef.HOT ) {//HOT
				double baseIncreaseVal = buffAttriFunConf.propBaseValue + ( skillLv - 1 ) * buffAttriFunConf.propGrownValue;
			}
		}
	}
	
}
