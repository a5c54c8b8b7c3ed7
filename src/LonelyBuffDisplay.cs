/*
 * Buff display whose art is pinned to a fixed world position instead of following the target's
 * anchor. It reuses the base placement and layering, then moves each loaded object to the stored
 * point.
 */
using UnityEngine;


internal class LonelyBuffDisplay : BuffDisplay
{
    private Vector3 m_BuffPos;
    //--------------------------------------------------------------------------------------------
    public LonelyBuffDisplay(BuffConfig buffConf,Buff buff,Vector3 buffPos)
        : base(buffConf, buff)
    {
        m_BuffPos = buffPos;
    }
    /// <summary>
    /// Unlike the base class, this does not hide the tk2d animation when it loads.
    /// </summary>
    protected override void OnTk2dAniLoaded(int idx, int confIdx)
    {
        SetTrans(m_BuffResLoader.aTk2dAniExs[idx].aObj,confIdx);
        // z is temporarily set to y. The SetLayer call that follows replaces it with the LayerMgr
        // depth.
        m_BuffResLoader.aTk2dAniExs[idx].aPostion = new Vector3(m_BuffPos.x, m_BuffPos.y, m_BuffPos.y);
        SetLayer(m_BuffResLoader.aTk2dAniExs[idx].aObj,confIdx);
        OtherUtil.CheckCollectionContain(
            ResAniConfig.dic,
            m_SkillBuff.aBuffConf.resAniIds[confIdx]);
        OnLoaded();
    }
    

   protected override void OnFxAniLoaded(int idx,int confIdx)
    {   
        // The base class first places the effect relative to the target. It is then moved to the
        // stored point, with depth from the buff position's y.
        base.OnFxAniLoaded (idx,confIdx);
        var  z = LayerMgr.GetLayer(
            ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[confIdx]].cameraLayer,
            m_BuffPos.y);
        m_BuffResLoader.aFxAnis[idx].transform.position = new Vector3(m_BuffPos.x, m_BuffPos.y, z);
        
    }
    
    
}
