/*
 * Standard buff on one target unit. Its display exists only when the config lists resource ids,
 * and Init removes the buff instead of initialising it when it cannot be added to the unit.
 */
using UnityEngine;

internal class NormalBuff : Buff
{
	public const int TypeId = 603;
    public NormalBuff(BevUnit target,ImpUnitSkill impUnitSkill, BuffConfig buffConf)
        : base (target,impUnitSkill,buffConf)
    {
        m_UnitTargets = new System.Collections.Generic.List<BevUnit>();
        m_UnitTargets.Add(target);     

        if (buffConf.resAniIds.Length != 0)
        {
            m_SkillBuffDisplay = new BuffDisplay(buffConf, this);
        }
    }

    public override void Init()
    {
        if (!AddBuffToBevUnit())
        {
            Remove();
            return;
        }
        base.Init();	
    }

    public override void TriggerBuff()
    {
        base.TriggerBuff();
    }

}
