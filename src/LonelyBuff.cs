/*
 * Buff anchored at a fixed point. It targets the given unit, calls GetAttackTargets with buffPos,
 * and draws its art at buffPos through LonelyBuffDisplay. Init removes the buff when it cannot be
 * added to the unit.
 */
using UnityEngine;

internal class LonelyBuff : Buff
{
	public const int TypeId = 602;
    public LonelyBuff(BevUnit target,ImpUnitSkill impUnitSkill, BuffConfig buffConf, Vector3 buffPos)
        : base (target, impUnitSkill, buffConf)
    {
        m_UnitTargets = new System.Collections.Generic.List<BevUnit>();
        m_UnitTargets.Add(target);     
		GetAttackTargets(buffPos);

        if (buffConf.resAniIds.Length != 0)
        {
            m_SkillBuffDisplay = new LonelyBuffDisplay(buffConf, this, buffPos);
        }
    }

    public override void Init()
    {
        if (!AddBuffToBevUnit())
        {
            Debug.LogError("remove the buff");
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
