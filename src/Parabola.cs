/*
 * Flies a bullet on a ballistic arc. Horizontal speed is fixed at the configured speed, and
 * vertical speed is solved so that under the constant acceleration acc the bullet reaches the
 * target height as it covers the horizontal distance. Parameters are recomputed from the current
 * position whenever the target unit's anchor moves.
 */
using System;
using UnityEngine;

internal class Parabola:Trajectory
{
    public const int TypeId=552;
  
    private float m_Vx;
    private float m_Vy;
    private bool m_needCheckDir;
    private float m_acc=-2500;

    public Parabola():base()
    {
        
    }

    public override void Init(BevUnit target, Vector2 targetPos, Vector2 beginPos, TrajectoryConfig trajectryConf)
    {
        base.Init(target, targetPos, beginPos, trajectryConf);
    }

    public override void UpdateEx()
    {
        if (m_Runing&&m_TraConf.rotation)
        {
            // Uses the step taken in the previous update, since base.UpdateEx moves the bullet
            // only after this.
            Vector2 vector = (Vector2)m_TraPos - m_lastPos;
            float angle = (float)Math.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
            if (m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Right)
            {
                angle -= 180;
            }
            m_Bullet.aEntity.aEluerAngle = new Vector3(m_Bullet.aEntity.aEluerAngle.x, m_Bullet.aEntity.aEluerAngle.y, angle);
        }
        base.UpdateEx();
    }


    protected override void CalculateParams()
    {
        Vector2 dir = m_TargetPos - (Vector2)m_TraPos;
        if (dir.magnitude==0)
        {
            m_needCheckDir = true;
        }
        m_Vx = m_TraConf.trajectorySpeed * Mathf.Sign(dir.x);
        if (dir.x == 0)
        {
            m_Vx = 0;
            m_Vy = m_TraConf.trajectorySpeed;
        }

        m_acc = m_TraConf.acc;
        if (m_acc==0&&dir.x==0)
        {
            Debug.LogError("m_acc == 0f && dir.x == 0f  when CalculateParams in Parabola!!!");
        }

        if (dir.x != 0)
        {

            float time = Mathf.Abs(dir.x/m_Vx);

            // Solves dy = Vy*t + acc*t*t/2 with t = |dx|/speed; e.g. speed 500, dx 1000, dy 0 and
            // acc -2500 give t 2 and Vy 2500.
            m_Vy = dir.y/time - 0.5f*m_acc*time;
        }
    }

    protected override Vector3 NextPoint()//下一个点的坐标
    {
        m_TraPos.x += Time.deltaTime * m_Vx;
        m_TraPos.y += Time.deltaTime * m_Vy;
        m_Vy += Time.deltaTime * m_acc;
        
        return m_TraPos;
    }

    protected override bool CheckTargetPos()
    {
        if (m_BevUnitTarget == null)
        {
            return false;
        }
        //目标位置偏移
        Vector2 v = OtherUtil.GetUnitAnchorOffset(m_BevUnitTarget, m_Bullet.aBulletConf.anchorType);//目标锚点偏移
        v = MathUtil.LocalToWorld(m_BevUnitTarget.aTrans, v);//转换为世界坐标

        if (m_TargetPos == v)
        {
            return false;
        }

        m_TargetPos = v;
        return true;
    }


    protected override void CheckBomb()
    {
        // When the bullet started on the target, the hit test is skipped while velocity still
        // opposes acc, so it is not caught at launch.
        if (m_needCheckDir&&m_acc*m_Vy<0)
        {
            return;
        }

        base.CheckBomb();
    }
}
