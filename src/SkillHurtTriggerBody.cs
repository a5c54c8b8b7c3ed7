/*
 * Decides when a bullet hits its target and applies the bullet's skill and hurt effects. Each
 * UpdateEx stores the bullet's position as the previous-frame point and refreshes the target point
 * from the target unit's anchor. Subclasses test for a hit before calling base.UpdateEx, so the
 * test covers the segment from the last stored point to the bullet's present position.
 */
using UnityEngine;
using System.Collections.Generic;
internal class SkillHurtTriggerBody:IUpdate
{
    protected PathBullet m_Bullet;

    protected BevUnit m_TargetUnit;

    protected Vector3 m_TargetPos;

    protected Vector3 m_PreFramePos;

    public SkillHurtTriggerBody()
    {
    }

    public void Init(PathBullet bullet, BevUnit target, Vector3 targetPos)
    {
        this.m_Bullet = bullet;
        this.m_TargetPos = targetPos;
        this.m_TargetUnit = target;
        // m_Bullet must already be set, because TargetPosOffset reads its anchor type.
        TargetPosOffset();
        this.m_PreFramePos = bullet.aEntity.aPostion;
    }

    public void DeInit()
    {
        this.m_Bullet = null;
        this.m_TargetUnit =null;
    }

    public virtual void UpdateEx()
    {
        if (m_Bullet==null||m_Bullet.aEntity==null)
        {
            return;
        }
        this.m_PreFramePos = m_Bullet.aEntity.aPostion;
        TargetPosOffset();
    }

    private void TargetPosOffset()
    {
        if (m_TargetUnit != null)
        {
            // The stored value is the anchor point, not aPostion, so the refresh is skipped only
            // when the two match.
            if (m_TargetUnit.aPostion != m_TargetPos)
            {
                //目标位置偏移
                Vector2 v = OtherUtil.GetUnitAnchorOffset(m_TargetUnit, m_Bullet.aBulletConf.anchorType);//目标锚点偏移
                v = MathUtil.LocalToWorld(m_TargetUnit.aTrans, v);//转换为世界坐标
                m_TargetPos = v;//目标位置赋值
            }
        }
    }

    protected bool TestIsCollide()
    {
        if (MathUtil.IsInTwoPointInter(m_PreFramePos, m_Bullet.aEntity.aPostion, m_TargetPos))
        {
            return true;
        }
        return false;
    }

    protected virtual void Trigger()
    {
        bool isTriggerHurt = false;
        if (m_Bullet==null)
        {
            return;
        }


        // A non-empty passTriggerHurt gates by trajectory index; e.g. {false, true} stops here on
        // trajectory 0 and goes on at trajectory 1.
        if (m_Bullet.aBulletConf.passTriggerHurt.Length > 0)
        {
            if (!m_Bullet.aBulletConf.passTriggerHurt[m_Bullet.aCurTraIdx])
            {
                return;
            }
        }
        // The advanced branch runs when the array is empty or its first entry is false; {true} at
        // index 0 falls to the default branch.
        if (m_Bullet.aBulletConf.passTriggerHurt.Length == 0 || (m_Bullet.aBulletConf.passTriggerHurt.Length > 0 && !m_Bullet.aBulletConf.passTriggerHurt[0]))
        {
            isTriggerHurt = true;
        }
        if (m_Bullet.aBulletConf.isAdvanceBullet && isTriggerHurt)//优先选择目标  2015-2-23
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_Bullet.aBulletConf.targetSelectorId);
            List<BevUnit> attackList = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_Bullet.aBulletConf.targetSelectorId], m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner, m_Bullet.aEntity.aPostion);
            m_Bullet.TriggerBulletSkill(attackList);//子弹的技能
            foreach (var j in attackList)//子弹的加血特效
            {
                m_Bullet.CreateBeHit(j,Vector2.zero);
            }
            m_Bullet.aImpUnitSkill.OnHurt(attackList);//技能攻击卡的加血技能
        }
        else//默认命中目标
        {
            // The list is built even when m_TargetUnit is null; only the hurt call and the hit
            // effect are guarded.
            m_Bullet.TriggerBulletSkill(new List<BevUnit>(){m_TargetUnit});
            if (m_TargetUnit!=null)
            {
                m_Bullet.aImpUnitSkill.OnHurt(m_TargetUnit);//技能触发的加血技能
                m_Bullet.CreateBeHit(m_TargetUnit, Vector2.zero);//子弹触发加血的特效
            }
        }
    }
}
