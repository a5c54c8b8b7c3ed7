/*
 * Normal skill: Init registers it with the skill timer only when triggerCondtion is 0, and
 * OnTriggerSkillAni removes it from the skill manager before the base handling.
 */
using UnityEngine;

//normal skill
class NormalUnitSkill : UnitSkill {
	public NormalUnitSkill( SkillConfig skillCnf, BevUnit skillOwner ) : base( skillCnf, skillOwner ) {
	}

	public override void Init() {
		if( m_SkillConf.triggerCondtion == 0 ) {
			BattleApp.aSkillTime.AddUnitSkill( this );
		}
		base.Init();
	}
	
	public override void TriggerSkillAni() {//技能的ai出力
		if( m_SkillOwner.aObj.name == "12")
		{
			Debug.LogError( m_SkillOwner.aObj.name );
		}
		base.TriggerSkillAni();//技能ai的發動
	}
	
	protected override void OnTriggerSkillAni() {
		BattleApp.aSkill.RemoveSkill( this );
		base.OnTriggerSkillAni();
	}
}
