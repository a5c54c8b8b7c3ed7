/*
 * Applies the hit on every update whose step from the stored previous point crosses the target,
 * with no once-only guard.
 */
using UnityEngine;

internal class TriggerX : SkillHurtTriggerBody
{
    float m_PreVectorX;


    public TriggerX()
        : base()
    {

    }


    public override void UpdateEx()
    {
        if (IsCollide())
        {
            Trigger();
        }
        base.UpdateEx();
    }
 protected bool IsCollide()
    {
        if (m_Bullet == null || m_Bullet.aEntity == null)
        {
            return false;
        }

        if (TestIsCollide())
        {
            return true;
        }
        return false;
    }
}
