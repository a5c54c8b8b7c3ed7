/*
 * Applies a buff's state effects to every target unit, and undoes them again. Init, per unit,
 * pauses the unit when stateAniName is "stop" and otherwise plays that animation. It tints the
 * unit unless the configured color is white, and scales it uniformly when scale is non-zero.
 * UnInit reverses tint, scale and animation in that order, for the same units.
 */
using UnityEngine;


internal class BuffStateFunction
{
    private BuffStateFuncConfig m_BuffFuncConf;

    private Buff m_Buff;

    public BuffStateFunction(BuffStateFuncConfig buffFuncConf, Buff buff)
    {
        m_BuffFuncConf = buffFuncConf;
        m_Buff = buff;
    }

    public BuffStateFuncConfig aBuffStateFuncConf
    {
        get
        {
            return m_BuffFuncConf;
        }
    }

    //--------------------------------------------------------------------------------------------

    
    public void Init()
    {
        foreach (BevUnit unit in m_Buff.aTargetUnits)
        {
            // An empty animation name means the buff leaves the unit's animation alone.
            if (m_BuffFuncConf.stateAniName != string.Empty)
            {
                if (m_BuffFuncConf.stateAniName == "stop")
                {
                    unit.Pause();
                }
                else
                {
                    unit.Play(m_BuffFuncConf.stateAniName);
                }
            }
            if (MathUtil.GetColor(m_BuffFuncConf.color) != Color.white)
            {
                unit.aUnitColor = MathUtil.GetColor(m_BuffFuncConf.color);	
            }
            // A scale of 0 means no change. Example: 1.5 becomes (1.5,1.5,1.5), and the buff is
            // passed along with the scale.
            if (m_BuffFuncConf.scale != 0)
            {
                unit.SetUnitScale(m_Buff,
                    new Vector3((float)m_BuffFuncConf.scale, (float)m_BuffFuncConf.scale, (float)m_BuffFuncConf.scale));
            }
        } 
        
    }

    //--------------------------------------------------------------------------------------------
    
    public void UnInit()
    {
        foreach (BevUnit unit in m_Buff.aTargetUnits)
        {
            if (MathUtil.GetColor(m_BuffFuncConf.color) != Color.white)
            {
                unit.SetUnitColor(true, Color.white);	
            }
            if (m_BuffFuncConf.scale != 0)
            {
                // Restores the unit's BattleUnitScale as its scale.
                unit.SetUnitScale(m_Buff,unit.BattleUnitScale);
            }
            if (m_BuffFuncConf.stateAniName != string.Empty)
            {
                // The animation is restored only when CheckBuffCanPlayAni allows it and the unit
                // is not dead. A paused unit is resumed before the idle loop starts.
                bool canPlay = UnitBrainAssist.CheckBuffCanPlayAni(unit, this);
                if (canPlay)
                {
                    canPlay = !unit.GetDeadState();
                }
                
                if (m_BuffFuncConf.stateAniName == "stop" && canPlay)
                {
                    unit.Resume();
                }
                if (canPlay)
                {
                    unit.Play("idle", dalmetor.dalmetorAnimator.WrapMode.Loop, null, null, true);
                }
            }
        }
    }
}
