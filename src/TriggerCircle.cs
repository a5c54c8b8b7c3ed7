/*
 * Applies the hit at most once: the flag is set before Trigger and blocks every later collision
 * test. The test runs before base.UpdateEx stores the new previous-frame point.
 */
using UnityEngine;

internal class TriggerCircle : SkillHurtTriggerBody
{
    private bool m_AreadyTrigger;

    public TriggerCircle()
        : base()
    {

    }


    public override void UpdateEx()
    {
        if (IsCollide())
        {
            m_AreadyTrigger = true;
            Trigger();
        }
        base.UpdateEx();
    }
  protected bool IsCollide()
    {
        if (m_AreadyTrigger)
        {
            return false;
        }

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
