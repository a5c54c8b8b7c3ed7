/// <summary>
/// Checks a configured HP condition against a target using the ratio of its current HP to its max
/// HP. LargeThan needs a ratio above hpValue, and SmallerAndEqualThan needs one at most hpValue.
/// NULL or any other operator returns false.
/// </summary>
internal class ImpSkillTriggerCondtion
{
	private ImpSkillTriggerCondtionConfig m_TriggerCondConf;

	public ImpSkillTriggerCondtion(ImpSkillTriggerCondtionConfig triggerCondConf)
	{
		m_TriggerCondConf = triggerCondConf;
	}

	public bool CheckTriggerCond(BevUnit target)
	{
		if (m_TriggerCondConf.hpOperator != ImpSkillTriggerCondtionConfig.CondOp.NULL)
		{
			double num = target.aUnitAttribute.aUnitProp.CurHP / target.aUnitAttribute.aMaxHp;
			if (m_TriggerCondConf.hpOperator == ImpSkillTriggerCondtionConfig.CondOp.LargeThan && num > m_TriggerCondConf.hpValue)
			{
				return true;
			}
			if (m_TriggerCondConf.hpOperator == ImpSkillTriggerCondtionConfig.CondOp.SmallerAndEqualThan && m_TriggerCondConf.hpValue >= num)
			{
				return true;
			}
		}
		return false;
	}
}
