/*
 * Buff that fires a bullet from its single target's position. Init first adds the buff to the unit
 * and removes it on failure. If bulletId is configured and BattleApp.aBullet does not already
 * report the target, it interrupts the target's skill unless the target is the skill owner. It
 * then creates the bullet through Factory with the target's position as both points and registers
 * it before base.Init runs.
 */
using System.Collections.Generic;
using UnityEngine;

class ShootBuff : Buff
{
	public const int TypeId = 604;


    public ShootBuff(
        BevUnit target, ImpUnitSkill impUnitSkill, BuffConfig buffConf)
        : base (target, impUnitSkill, buffConf)
    {
        if(target == null)
            Debug.LogError("the target is null but the shottBuff require a target unit");
        m_UnitTargets = new List<BevUnit>();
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
            Debug.LogError("remove the buff");
            Remove();
            return;
        }

        if (BulletConfig.dic.ContainsKey(m_BuffConf.bulletId))
        {
		
        
            int targetIdx = 0;
            // When the target already has an entry, Init returns here without running base.Init.
            if (BattleApp.aBullet.ContainEntity(m_UnitTargets[targetIdx]))
				return;
           
            // The skill owner firing at itself keeps its running skill; any other target has its
            // skill broken first.
            if(m_UnitTargets[targetIdx] != m_ImpUnitSkill.aUnitSkill.aSkillOwner)
            {
                m_UnitTargets[targetIdx].SkillBreak();
            }

            BaseBullet bullet = Factory.CreateBullet(null,
                            m_UnitTargets[targetIdx].aPostion,
                            m_UnitTargets[targetIdx].aPostion,
                            BulletConfig.dic[m_BuffConf.bulletId],
                            m_ImpUnitSkill,m_UnitTargets[targetIdx]);

            // A null bullet also returns before base.Init, after only a warning.
            if (bullet == null)
            {
                Logger.LogWarning("the bullet is null BulletConfig id:" + m_BuffConf.bulletId);
                return;
            }
            BattleApp.aBullet.AddBullet(bullet);
        }

        base.Init();	
    }

}
