using UnityEngine;

//Passivityskill 当自身属性触发某些条件时执行技能
class PassivityUnitSkill : UnitSkill {
	int m_TriggerCount = 0;
	
	public PassivityUnitSkill( SkillConfig skillCnf, BevUnit skillOwner ) : base( skillCnf, skillOwner ) {
		
	}

	/// <summary>
	/// When triggerCountLimit.y is 1, the count is shared within the battle via temp data, so a
	/// recreated skill keeps its earlier uses.
	/// </summary>
	public override void Init() {
		if( MathUtil.GetVec2( m_SkillConf.triggerCountLimit ).y == 1 ) {//本次发动的发动回数で更新するもの
			m_TriggerCount = GetCount();
		}

		if( m_SkillConf.triggerCondtion == 0 ) {
			BattleApp.aSkillTime.AddUnitSkill( this );
		}
		
		base.Init();
	}
	
	public override void TriggerSkillAni() {
		BattleApp.aSkill.RemoveSkill( this );
		if( m_SkillConf.triggerCondtion != 0 ) {
			return ;
		}
		
		Logger.LogMsg( "PassivityUnitSkill:" + m_SkillConf.desc );	
		// As for a normal skill, the cooldown runs again and the use gives its attack EP anew.
		BattleApp.aSkillTime.ResumeTime( this );
		EPCalced = false;
		if( m_SkillConf.skillAniName != string.Empty ) {
			PlayAni();
		}
		
		CalcuAttackTarget();
		ExecuteImpSkill( Vector2.zero, 0 );	
		// Listed and recorded as the other casts are, since a replay casts nothing by itself.
		DebugBattle.s_skillInfos.Add( LogInfo() );
		PushToPlayBack( RandomValue );
		m_TriggerCount++;
		if( MathUtil.GetVec2( m_SkillConf.triggerCountLimit ).y == 1 ) {
			AddCount();
		}
	}
	
	/// <summary>
	/// triggerCountLimit.x is the maximum number of uses; 0 means no limit. With an animation, the
	/// imp skill does not run here.
	/// </summary>
	public override bool CondTriggerSkillAni( Vector2 pos ) {
		Vector2 triggerCountLimit = MathUtil.GetVec2( m_SkillConf.triggerCountLimit );
		if( ( triggerCountLimit.x != 0 && m_TriggerCount < triggerCountLimit.x ) || ( triggerCountLimit.x == 0 ) ) {
			CalcuAttackTarget();
			//stop the motion of moving to the target
			m_SkillOwner.aUnitMove.Pause();
			
			if( m_SkillConf.skillAniName != string.Empty ) {
				PlayAni();
			}
			else {
				ExecuteImpSkill( pos, 0 );	
			}

			m_TriggerCount++;
			//本次发动的发动回数で更新するもの
			if( triggerCountLimit.y == 1 ) {
				AddCount();
			}
			return true;
		}
		return false;
	}

	//trigger count per unit and skill within the battle
	int GetCount() {		
		string Key = m_SkillOwner.UID.ToString() + m_SkillConf.id.ToString();
		int count = 0;
		if( BattleApp.aBattle.BattleTmpDataContains( Key ) ) {
			count = ( int )BattleApp.aBattle.GetBattleTmpData( Key );
		}
		BattleApp.aBattle.AddBattleTmpData( Key, count );
		return count;
	}
	
	void AddCount() {
		string Key = m_SkillOwner.UID.ToString() + m_SkillConf.id.ToString();
		BattleApp.aBattle.AddBattleTmpData( Key, m_TriggerCount );
	}
}
