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
		// A uid of 0 means none has been assigned yet. Once set, it is reused, so repeated
		// triggers of this skill refer to the same summoned unit id.
		if (m_UnitSkill.aCalledUnitUid == 0L)
		{
			m_UnitSkill.aCalledUnitUid = Random.Range(0, 2147483647);
		}
		BattleApp.aBattle.CallUnit(aUnitAttribute.aUnitProp, m_ImpSkillCnf.callUnitFigureId, aUnitAttribute.aUnitLOR, vector, m_UnitSkill.aCalledUnitUid);
	}
}
