/*
 * Moves a bullet in a straight line toward the target point, starting at the configured speed and
 * adding acc times the frame time to that speed each frame. When CheckTargetPos sees the target
 * unit's anchor move, the line restarts from the bullet's current position and the direction is
 * recomputed.
 */
using UnityEngine;

internal class Line : Trajectory
{
    public const int TypeId = 551;
    private Vector2 m_vector;
    private float m_speed;

    public Line()
        : base()
    {
    }

    public override void UpdateEx()
    {
        base.UpdateEx();
    }
    protected override void CalculateParams()
    {
        m_vector = m_TargetPos - m_BeginPos;
        // Normalized, so the step per frame depends on speed alone: speed 300 at 60 fps moves 5
        // units.
        m_vector.Normalize();
        m_speed = m_TraConf.trajectorySpeed;//设置子弹移动的速度

        if (m_TraConf.rotation)
        {
            Vector3 v = m_TargetPos - m_BeginPos;
            v.Normalize();
            float z = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;            //径向转角度！
            //特殊处理
            Vector3 old = m_Bullet.aEntity.aEluerAngle;
            if (m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Right)
            {
                z -= 180;
            }
            m_Bullet.aEntity.aEluerAngle = new Vector3(old.x, old.y, z);
        }
    }
    protected override Vector3 NextPoint()
    {
        m_TraPos += (Vector3)(m_vector * Time.deltaTime * m_speed);
        m_speed += Time.deltaTime *  m_TraConf.acc;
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
        Vector2 offset = Vector2.zero;
        // Only the target offset matters here; the begin offset is added to a zero vector that is
        // then dropped.
        SetPosOffset(ref offset,ref v);//设置子弹一开始的位置

        //目标位置偏移
        if (m_TargetPos == v)
        {
            return false;
        }

        m_TargetPos = v;//目标位置赋值
        m_BeginPos = (Vector2)m_Bullet.aEntity.aPostion;
        m_TraPos = (Vector3)m_BeginPos;
        return true;
    }
}
