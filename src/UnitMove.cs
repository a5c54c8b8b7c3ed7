using System;
using UnityEngine;

/// <summary>
/// Walks a battle unit on x at FigureUnitConfig.moveSpeed: toward its target until the normal attack
/// reaches, or right off the screen to the next wave. Pause (skills, hits, buffs) and Stop (enemies
/// waiting on a big map) both hold it.
/// </summary>
class UnitMove
{
    private BevUnit m_Unit;
    private BevUnit m_Target;
    private UnitMoveState m_MoveState = UnitMoveState.EnterBattle;
    private MoveState m_State = MoveState.Normal;
    private bool m_Pause;
    private bool m_Stop;
    private Action<BevUnit> m_MoveCallback;

    public UnitMove(BevUnit unit)
    {
        m_Unit = unit;
    }

    public UnitMoveState GetMoveState()
    {
        return m_MoveState;
    }

    /// <summary>
    /// Only sets the target; UpdateEx walks, so calling it every frame is harmless.
    /// </summary>
    public void MoveTo(BevUnit target)
    {
        if (m_MoveState == UnitMoveState.EnterBattle)
        {
            m_Target = target;
        }
    }

    public void MoveToNextWave()
    {
        m_MoveState = UnitMoveState.MoveToNextWave;
        m_State = MoveState.MoveToNextWave;
        m_Target = null;
        m_Pause = false;
        m_Stop = false;
    }

    public void UpdateEx()
    {
        if (m_Pause || m_Stop)
        {
            return;
        }
        if (m_State == MoveState.MoveToNextWave)
        {
            Step(1f);
            // Off the right edge: counted once, outside BattleMgr's unit loop, since the last
            // arrival rebuilds the wave.
            if (m_Unit.aX > BattleApp.aScene.GetSceneWidth())
            {
                m_State = MoveState.Normal;
                BattleApp.aBattle.AddAction(BattleApp.aBattle.OnMoveToNextWaveUnit);
            }
            return;
        }
        if (m_MoveState != UnitMoveState.EnterBattle || m_Target == null)
        {
            return;
        }
        if (m_Target.GetDeadState())
        {
            m_Target = null;
            StopWalk();
            m_Unit.aUnitBrain.Move();
            return;
        }
        if (UnitBrainAssist.CanTriggerNormalAttack(m_Unit))
        {
            StopWalk();
            return;
        }
        m_State = MoveState.MoveToTarget;
        SetUnitOrientation(m_Target);
        Step(Mathf.Sign(m_Target.aX - m_Unit.aX), m_Target.aX);
    }

    void Step(float dir)
    {
        Step(dir, dir > 0 ? float.MaxValue : float.MinValue);
    }

    /// <summary>
    /// One frame of walking toward x, never past it; the move clip is started again after a skill
    /// or hit replaced it.
    /// </summary>
    void Step(float dir, float x)
    {
        if (!m_Unit.IsPlaying(BattleSysConf.ANI_MOVE))
        {
            m_Unit.Play(BattleSysConf.ANI_MOVE, dalmetor.dalmetorAnimator.WrapMode.Loop);
        }
        float dis = (float)m_Unit.aFigureUnitCnf.moveSpeed * (1 + m_Unit.aUnitAttribute.aAccFactor) * Time.deltaTime;
        float newX = dir > 0 ? Mathf.Min(m_Unit.aX + dis, x) : Mathf.Max(m_Unit.aX - dis, x);
        m_Unit.aPostion = new Vector3(newX, m_Unit.aY, m_Unit.aZ);
        if (m_MoveCallback != null)
        {
            m_MoveCallback(m_Unit);
        }
    }

    void StopWalk()
    {
        if (m_State == MoveState.MoveToTarget && m_Unit.IsPlaying(BattleSysConf.ANI_MOVE))
        {
            m_Unit.Play(BattleSysConf.ANI_IDLE);
        }
        m_State = MoveState.Normal;
    }

    /// <summary>
    /// Faces the target: Left (x scale negative) looks right.
    /// </summary>
    public void SetUnitOrientation(BevUnit target)
    {
        if (target.aX != m_Unit.aX)
        {
            m_Unit.SetUnitOrientation(target.aX > m_Unit.aX ? UnitLeftOrRight.Left : UnitLeftOrRight.Right);
        }
    }

    public void Pause()
    {
        m_Pause = true;
    }

    public void Resume()
    {
        m_Pause = false;
    }

    public void Stop()
    {
        m_Stop = true;
    }

    public void UnStop()
    {
        m_Stop = false;
    }

    public void RegisterMoveCallback(Action<BevUnit> callback)
    {
        m_MoveCallback = callback;
    }

    public void UnRegisterMoveCallback()
    {
        m_MoveCallback = null;
    }

    public void DeInit()
    {
        m_Unit = null;
        m_Target = null;
        m_MoveCallback = null;
    }
}
