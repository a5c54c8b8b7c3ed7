/*
 * Base for bullet paths: a subclass supplies CalculateParams, NextPoint and CheckTargetPos, and
 * this class drives them. Init takes the config, the target and the begin points. InstallBullet
 * then attaches the bullet, moves the target to the target unit's anchor, applies the configured
 * offsets and computes parameters. Each UpdateEx waits out any launch delay, tests the last step
 * for a hit, advances the bullet and recomputes parameters if the target moved.
 */
using UnityEngine;


internal class Trajectory:IUpdate
{
    protected bool m_Runing=false;
    private float m_AddUpTime;
    protected BevUnit m_BevUnitTarget;////目标单位
    protected PathBullet m_Bullet;//子弹
    protected TrajectoryConfig m_TraConf;
    protected Vector3 m_TraPos;
 
    /// <summary>
    /// Set once the last trajectory hits; SetPos then stops moving the bullet.
    /// </summary>
    private bool m_IsBomb;
    
    public Trajectory()
    {
       
    }
    /// <summary>
    /// 触发技能的发起方向
    /// </summary>
    public Vector2 aTargetPos { get { return m_TargetPos; } }

    public virtual void Init(BevUnit target, Vector2 targetPos, Vector2 beginPos,TrajectoryConfig trajectryConf)
    {
        m_TraConf = trajectryConf;
       
        if (target != null)
        {
            m_BevUnitTarget = target;
            // A provisional value: InstallBullet replaces it with the unit's anchor point.
            m_TargetPos = target.aPostion;
        }
        else
        {
            m_TargetPos = targetPos;
        }
        m_TraPos = beginPos;
        m_BeginPos = beginPos;
        // With a nonzero delay, UpdateEx counts frame time until the delay passes.
        if (m_TraConf.delayTime == 0)
        {
            m_Runing = true;
        }
    }

    public void DeInit()
    {
        m_BevUnitTarget = null;
        m_Bullet = null;
    }
    protected Vector2 m_BeginPos;
    protected Vector2 m_TargetPos;
    protected Vector2 m_lastPos;

    public virtual void InstallBullet(PathBullet bullet)//封装子弹
    {
        m_Bullet = bullet;

        if (m_BevUnitTarget != null)
        {
            //目标位置偏移
            Vector2 v = OtherUtil.GetUnitAnchorOffset(m_BevUnitTarget, m_Bullet.aBulletConf.anchorType);//目标锚点偏移
            m_TargetPos = MathUtil.LocalToWorld(m_BevUnitTarget.aTrans, v);//转换为世界坐标
        }
        //计算子弹的坐标和其他属性
        SetPosOffset(ref m_BeginPos, ref m_TargetPos);//设置偏移坐标

        //bullet 格式化
        switch ((UseTargetPos)m_TraConf.useTargetPos)
        {
            case UseTargetPos.X:
                {
                    m_BeginPos.x = m_TargetPos.x;
                    break;
                }
            case UseTargetPos.Y:
                {
                    m_BeginPos.y = m_TargetPos.y;
                    break;
                }
            case UseTargetPos.XY:
                {
                    m_BeginPos.y = m_TargetPos.y;
                    m_BeginPos.x = m_TargetPos.x;
                    break;
                }
            default: 
                {
                   
                    break;
                }
        }  

        m_TraPos = (Vector3)m_BeginPos;
        // Setting m_lastPos equal to m_TraPos makes the first hit test a zero-length step.
        m_lastPos = (Vector2)m_TraPos;
        m_Bullet.aEntity.aPostion = (Vector3)m_BeginPos;
        CalculateParams();
    }

    public virtual void UpdateEx()
    {
        if (m_TraConf.delayTime != 0&&!m_Runing)//子弹延时发射
        {
            m_AddUpTime += Time.deltaTime;
            // The comparison is strictly greater, and the frame that starts the run still returns
            // without moving.
            if (m_AddUpTime > m_TraConf.delayTime)
            {
                m_Runing = true;
            }
            return;
        }
        // The hit test uses the step made in the previous update, before SetPos takes the next
        // one.
        CheckBomb();//子弹距离达到目标单位              //到达终点，是真正的爆炸！
        SetPos();//还没到终点！继续飞！

        if (CheckTargetPos())//更新子弹的位置
        {
            CalculateParams();
        }
        Debug.DrawLine((Vector3)m_BeginPos, (Vector3)m_TargetPos);
    }
    protected virtual void CalculateParams()
    {
          
    }
    protected virtual void CheckBomb()
    {
        if (IsCollide())
        {
            Vector3 posA =  (Vector3)m_TargetPos;
            // z is set equal to y, the same rule SetPos uses for unit entities.
            posA.z = m_TargetPos.y;
            m_Bullet.aEntity.aPostion = posA;

            //最后一个弹道并且有爆炸的时候就触发爆炸,否则就进入下一个弹道
            if (m_Bullet.IsLastTrajectory())
            {
                if (m_Bullet.aBulletConf.traWall)//是否能够穿越屏幕
                {
                    // Keeps x between sceneWidth - ScreenWidth + 50 and sceneWidth - 50; a scene
                    // width of 2000 and a screen width of 1280 give 770 to 1950.
                    posA.x = Mathf.Clamp(posA.x, BattleApp.aScene.GetSceneWidth() - BattleSysConf.ScreenWidth + 50, BattleApp.aScene.GetSceneWidth() - 50);
                    m_Bullet.aEntity.aPostion = posA;
                }                                                   

                m_IsBomb = true;//开始爆炸！！！！！
                m_Bullet.OnBomb();
            }
            else
            {
                // Otherwise the bullet hands off to its next trajectory from the target point it
                // just reached.
                m_Bullet.IntoNextTrajectory(m_Bullet.aEntity.aPostion);
            }
        }
    }
    /// <summary>
    /// 是否越过攻击指向的位置
    /// </summary>
    /// <returns></returns>
    protected bool IsCollide()
    {
        if (MathUtil.IsInTwoPointInter(m_TraPos,m_lastPos, m_TargetPos))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检测目标位置信息(抽象出来)
    /// </summary>
    protected virtual bool CheckTargetPos()
    {
        return false;
    }

    protected void SetPosOffset(ref Vector2 beginPos, ref Vector2 targetPos)//设置子弹一开始的位置
    {
        float sign = 0;
        if (m_Bullet is UnitBullet)//unit自己的子弹
        {
            BevUnit b = m_Bullet.aEntity as BevUnit;
            // A Left owner mirrors offsets on x and any other orientation keeps them, e.g. offset
            // (30, 10) becomes (-30, 10) for a Left owner.
            sign = b.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ? -1 : 1;
        }
        else//技能里面生成的子弹
        {
            sign = m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ? -1 : 1;
        }

        //目标位置偏移
        if (m_TraConf.targetPosOffset != null)
        {
            Vector2 v = MathUtil.GetVec2(m_TraConf.targetPosOffset);
            v.x = v.x * sign;
            targetPos = targetPos + v;
        }

        if (m_TraConf.beginPosOffset != null)
        {
            Vector2 v = MathUtil.GetVec2(m_TraConf.beginPosOffset);
            v.x = v.x * sign;
            beginPos = beginPos + v;
        }
    }

    protected virtual Vector3 NextPoint()
    {
        return Vector3.zero;
    }

    protected void SetPos()
    {
        if (m_IsBomb)//已经爆炸
        {
            return;
        }

        // Saved before moving so that IsCollide sees this frame's step in the next update.
        m_lastPos = (Vector2)m_TraPos;

        Vector3 nextPoint = NextPoint();
        if (m_Bullet.aBulletConf.traWall)//是否能够穿越消失
        {
            nextPoint.x = Mathf.Clamp(nextPoint.x, BattleApp.aScene.GetSceneWidth() - BattleSysConf.ScreenWidth + 50, BattleApp.aScene.GetSceneWidth() - 50);
        }

        bool isBevUnit = m_Bullet.aEntity is BevUnit;//判断是不是一个UNIT

        nextPoint.z = isBevUnit ? nextPoint.y : nextPoint.y - 80;//设置一定的深度，让其不至于飞上天穿值屏幕
        if (isBevUnit)  
        {
            m_Bullet.aEntity.aPostion = nextPoint;
        }
        else
        { 
            m_Bullet.aEntity.aPostion = nextPoint;
        }
    }   
}
