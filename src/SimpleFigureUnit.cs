/*
 * A figure layer over the animator base. PreInit loads the named unit collection; the load
 * callback stops auto play, parents the figure under the battle app, plays "idle" and reports the
 * wave resource as loaded.
 */
using UnityEngine;

class SimpleFigureUnit : dalmetor.dalmetorAnimator
{
    public SimpleFigureUnit()
    {
    }
    //预加载，加载模型
    public virtual void PreInit(FigureUnitConfig figureUnitCnf)
    {
        Load(figureUnitCnf.unitCollectionName, OnFigureLoaded);
    }
    #region public
    /// <summary>
    /// The setter applies only when IsValidToChangeColor allows it; SetUnitColor with force set
    /// bypasses that check.
    /// </summary>
    public Color aUnitColor
    {
        get
        {
            return aColor;
        }
        set
        {
            if (IsValidToChangeColor())
            {
                aColor = value;
            }
        }
    }
    public void SetUnitColor(bool force , Color color)
    {
        if (force)
        {
            aColor = color;
        }
        else 
        {
            aUnitColor = color;
        }
    }
    public virtual void SetUnitScale(IUpdate sender , Vector3 scale)
    { 
    }
    protected virtual bool IsValidToChangeColor()
    {
        return true;
    }
    public override void Destroy()
    {
        base.Destroy();
        GameObject.Destroy(aObj);
    }

    public override Vector3 aPostion
    {
        get
        {
            return base.aPostion;
        }
        set
        {
            // Depth is derived from height: with y = 2 and a UnitPosZScale of 0.1, z becomes 0.2.
            value.z = value.y * BattleSysConf.UnitPosZScale;
            base.aPostion = value;
        }
    }
    #endregion
    #region
    protected virtual void OnFigureLoaded()
    {
        PlayAutomatically(false);
        aParent = BattleApp.aBattleApp.transform;
        Play("idle");
        BattleApp.aBattle.WaveResLoaded();
    }
    #endregion

}
