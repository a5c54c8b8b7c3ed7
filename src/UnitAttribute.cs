/*
 * Per-unit combat attributes. It wraps the UnitProp given at creation, marking it not dead, and
 * holds side, life state and flags. It derives the global cooldown and maximum HP from config and
 * buffs.
 */
using UnityEngine;

class UnitAttribute
{
    private BevUnit m_FigureUnit;
    private int m_Level;
    private UnitLeftOrRight m_Lor;
    private int m_Hp = 200;
    private int m_Attack = 10;
    private UnitLifeState m_LifeState;
    public UnitAttribute(BevUnit figureUnit , UnitProp heroProp, UnitLeftOrRight lor)
    {
        m_FigureUnit = figureUnit;
        aUnitProp = heroProp;
        heroProp.Dead = false;
        m_Lor = lor;
        aAccFactor = 0;
        // The base global cooldown comes from BattleInitConfig entry 0.
        m_PubCd = BattleInitConfig.dic[0].pubCD;
    }
    #region base
    public UnitLifeState aLifeState
    {
        get
        {
            return m_LifeState;
        }
        set
        {
            m_LifeState = value;
        }
    }
    public UnitType aUnitType
    {
        get;
        set;
    }
    public UnitProp aUnitProp
    {
        get;
        set;
    }
    public UnitLeftOrRight aUnitLOR
    {
        get
        { 
            return m_Lor; 
        }
    }
    public int aWeight
    {
        get;
        set;
    }
    //未了调整朝向
    public UnitLeftOrRight aUnitOrientation
    {
        get;
        set;
    }
    public bool aIsBoss
    {
        get;
        set;
    }
    /// <summary>
    /// 加速因子
    /// </summary>
    public float aAccFactor
    {
        get;
        set;
    }
    public bool aCanCallUnit
    {
        get;
        set;
    }
    public bool aIsCalledUnit
    {
        get;
        set;
    }
    private int m_PubCd;
    public int aPubCd
    {
        // Divides by 1 + aAccFactor, truncates and clamps to [0, GCD_MAX]. A pubCD of 1000 with a
        // factor of 0.25 gives 800, and a GCD_MAX of 600 would cap it at 600.
        get
        {
            int GCDMax = (int)FightConstParam.dic[(int)FightConstParam.ParamType.GCD_MAX].constparameter;
            return Mathf.Clamp((int)(m_PubCd / (1 + aAccFactor)), 0, GCDMax);
        }
        set
        {
            m_PubCd = value;
        }
    }
    #endregion

    public float aMaxHp
    {
        // Recomputed on each read as the base HP_MAX plus the current buff bonus.
        get
        {
            float buffValue = BattleApp.aBuff.GetBuffAttriValue(m_FigureUnit, UnitProp.PropDef.HP_MAX);
            float basePropValue = (float)this.aUnitProp.GetProp(UnitProp.PropDef.HP_MAX);
            return buffValue + basePropValue;
        }
    }

    public void DeInit()
    {
        m_FigureUnit = null;
    }
}
