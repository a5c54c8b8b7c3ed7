using UnityEngine;

internal class CallUnitSkill : ImpUnitSkill
{
	public CallUnitSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf)
		: base(unitSkill, impSkillConf)
	{
	}

	public override void Execute(Vector2 pos)
	{
		m_UnitSkill.aSkillOwner.aUnitAttribute.aCanCallUnit = true;
		// pos is local to the owner; it is converted to world space before the call.
		Vector2 vector = m_UnitSkill.aSkillOwner.aTrans.localToWorldMatrix.MultiplyPoint(pos);
		UnitAttribute aUnitAttribute = m_UnitSkill.aSkillOwner.aUnitAttribute;
		// A uid of 0 means none has been given (a PVP report gives it). Each summon then gets its
		// own from its summoner's uid and the battle's unit count, the same in a replay, so the
		// recorded actions find it.
		long uid = m_UnitSkill.aCalledUnitUid;
		if (uid == 0L)
		{
			uid = m_UnitSkill.aSkillOwner.UID * 1000 - BattleApp.aBattle.aBevUnitList.Count;
		}
		BattleApp.aBattle.CallUnit(aUnitAttribute.aUnitProp, m_ImpSkillCnf.callUnitFigureId, aUnitAttribute.aUnitLOR, vector, uid);
	}
}
