/*
 * Draws a line from the skill owner's trigger point to the moving target, growing at a speed set
 * by FxAni events. Each UpdateEx, once the attached art has loaded, recomputes both ends. It
 * clamps the growing length to the current distance, stretches the art through BulletResRefresh
 * and turns the bullet to point at the target.
 */
using System;
using UnityEngine;

internal class LinkLineBullet: NoPathBullet
{
	private Vector3 m_TargetPos;
    /// <summary>
    /// Stays 0, so the line does not grow, until a "speed" event sets it. A negative value shrinks
    /// the line.
    /// </summary>
    private float m_Spd;
    private float m_CurScale;
    //--------------------------------------------------------------------------------------------
    public LinkLineBullet(
        BevUnit target,
        BulletConfig bulletConf,
        ImpUnitSkill skill,
        Vector2 beginPos)
        : base(target, bulletConf, skill)
    {
    }

    public override void UpdateEx()
    {
        if (!m_AttachResLoaded)
            return;
        m_TargetPos = m_UnitTarget.aPostion;
        Vector2 offset = OtherUtil.GetUnitAnchorOffset(m_UnitTarget, m_BulletConf.anchorType);
        Vector2 beginPos = MathUtil.LocalToWorld(m_ImpUnitSkill.aUnitSkill.aSkillOwner.aTrans, m_ImpUnitSkill.aTriggerOffset * m_ImpUnitSkill.aUnitSkill.aSkillOwner.aLocalScaleY);
        m_BulletEntity.aPostion = (Vector3)beginPos;
        SetLayer();
        Vector2 movePos = m_TargetPos + (Vector3)offset - (Vector3)beginPos;
        float scale = (float)Math.Sqrt(movePos.sqrMagnitude);
        // Example: speed 10 and a 0.1 s frame add 1 to the length. The length is capped at the
        // current distance. Once it drops below 0, the "end" event bombs and destroys the bullet.
        m_CurScale += m_Spd * Time.deltaTime;
        if (m_CurScale > scale)
        {
            m_CurScale = scale;
        }
        if (m_CurScale < 0)
        {
            FxAniEvent("end");
            m_CurScale = 0;
            return;
        }
        m_ResRefresh.RefeshLinkLine(m_CurScale, m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation);
        movePos.Normalize();
        // The angle is in degrees about z. A direction of (0,1) gives 90.
        float angle = (float)Math.Atan2(movePos.y, movePos.x) * Mathf.Rad2Deg;
        m_BulletEntity.aEluerAngle = new Vector3(m_BulletEntity.aEluerAngle.x, m_BulletEntity.aEluerAngle.y, angle);
    }

    protected override void FxAniEvent(string msg)
    {
        base.FxAniEvent(msg);
        if (msg.StartsWith("speed"))
        {
            // Only the first component of the parsed vector is used as the speed.
            Vector2 pos = MathUtil.ParseVector3FromString(msg);
            m_Spd = pos.x;
        }
    }
}
