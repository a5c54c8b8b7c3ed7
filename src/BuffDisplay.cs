/*
 * Shows a buff's art on its first target and plays its tk2d animations one after another. The
 * constructor creates a loader only when the config lists resource ids, and Init starts it. Each
 * load callback places the object and counts down m_ResCount, so the first tk2d animation starts
 * only after every resource has arrived. PlayCompleted hides the current animation and plays the
 * next one. When none are left, the display is destroyed and the buff removed. BuffEnd ends the
 * buff at once when no animation remains, and otherwise goes through PlayCompleted.
 */
using System.Collections.Generic;
using UnityEngine;


internal class BuffDisplay
{
    protected ResCollection m_BuffResLoader;

    protected tk2dBuffNormalEvent m_BuffEvent;

    protected Buff m_SkillBuff;

    /// <summary>
    /// The number of resources still to load, starting at the count of resource ids.
    /// </summary>
    protected int m_ResCount;

    /// <summary>
    /// Index into aTk2dAniExs of the animation currently playing.
    /// </summary>
    protected int m_Tk2dAniPlayingIdx;

    //--------------------------------------------------------------------------------------------
    public BuffDisplay(BuffConfig buffConf,Buff buff)
    {
        m_SkillBuff = buff;
        m_BuffEvent = new tk2dBuffNormalEvent(this);
        m_ResCount = buffConf.resAniIds.Length;
        if (m_ResCount > 0)
        {
            m_BuffResLoader = new ResCollection (OnTk2dAniLoaded,OnTk2dSpriteLoaded,OnFxAniLoaded);		
        }
    }

    public void Init()
    {
        if (m_BuffResLoader != null)
        {
            m_BuffResLoader.Init(m_SkillBuff.aBuffConf.resAniIds);	
        }
    }

    public void BuffEnd()
    {
        if (m_BuffResLoader.aTk2dAniExs == null || m_Tk2dAniPlayingIdx >= m_BuffResLoader.aTk2dAniExs.Length)           
        {
            Destroy();
            m_SkillBuff.Remove();
            return;
        }
        this.PlayCompleted();
                            
    }
	
	/// <summary>
	/// Example with two animations: at index 0 it hides animation 0 and plays animation 1. The next
	/// call reaches index 2, which is at least 2, so it destroys the display and removes the buff.
	/// </summary>
	public void PlayCompleted()
	{
		m_BuffResLoader.aTk2dAniExs[m_Tk2dAniPlayingIdx].aIsActive = false;
		
		++m_Tk2dAniPlayingIdx;
		if (m_Tk2dAniPlayingIdx >= m_BuffResLoader.aTk2dAniExs.Length)
		{
			Destroy();
			m_SkillBuff.Remove();
			return;
		}
		
		PlayTk2dAni();
	}

    /// <summary>
    /// Example: three resource ids give three callbacks, and only the third brings the count to 0
    /// and starts animation 0. The loader itself is not checked here, so it must exist whenever a
    /// callback arrives.
    /// </summary>
    protected virtual void OnLoaded()
    {
        m_ResCount--;
        if (m_ResCount != 0)
            return;
        if (m_BuffResLoader.aTk2dAniExs != null)
        {
            m_Tk2dAniPlayingIdx = 0;
            PlayTk2dAni();
        }
    }

    public Vector3 GetPos()
    {
        return m_BuffResLoader.GetIdx0Pos();
    }
    
    public void Destroy()
    {
        m_BuffResLoader.Destroy();    
    }

    protected virtual void OnTk2dAniLoaded(int idx,int confIdx)
    {
        // Tk2d animations stay hidden until PlayTk2dAni activates the one whose turn it is.
        m_BuffResLoader.aTk2dAniExs[idx].aIsActive = false;
        ResLoaded(m_BuffResLoader.aTk2dAniExs[idx].aObj,confIdx);
        OnLoaded();
    }

    protected virtual void OnTk2dSpriteLoaded(int idx,int confIdx)
    {
        ResLoaded(m_BuffResLoader.aTk2dSpriteExs[idx].aObj,confIdx);
        OnLoaded();
    }

    protected virtual void OnFxAniLoaded(int idx, int confIdx)
    {
        ResLoaded(m_BuffResLoader.aFxAnis[idx],confIdx);
        m_BuffResLoader.aFxAnis[idx].SetActive(true);
        OnLoaded();
    }



    protected void ResLoaded(GameObject entity,int confIdx)
    {
        SetTrans(entity,confIdx);
        SetLayer(entity,confIdx);
    }

    /// <summary>
    /// With noParent or a null first target, the art goes under the battle root at unit scale.
    /// Otherwise it sits under the target's skill resource core at its anchor, with the unit scale
    /// divided out; z uses the y scale.
    /// </summary>
    protected void SetTrans(GameObject entity,int confIdx)
    {
        OtherUtil.CheckCollectionContain(
            ResAniConfig.dic,
            m_SkillBuff.aBuffConf.resAniIds[confIdx]);
        if (ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[confIdx]].noParent 
            || m_SkillBuff.aTargetUnits[0] == null)
        {
            entity.transform.parent = BattleApp.aBattleApp.transform;
            entity.transform.localScale = Vector3.one;
        }
        else
        {
            entity.transform.parent = m_SkillBuff.aTargetUnits[0].aUnitAttachEffect.aSkillResCore.transform;
            entity.transform.localScale = new Vector3(
                1 / m_SkillBuff.aTargetUnits[0].BattleUnitScale.x,
                1 / m_SkillBuff.aTargetUnits[0].BattleUnitScale.y,
                (1 / m_SkillBuff.aTargetUnits[0].BattleUnitScale.y));
            entity.transform.localPosition = OtherUtil.GetUnitAnchor(m_SkillBuff.aTargetUnits[0], m_SkillBuff.aBuffConf.anchorType);
        }

        // Turned (or mirrored, below) only for a target facing left, as bullets and effects do.
        var rot = (m_SkillBuff.aTargetUnits[0].aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left) ? 180 : 0;
        if (rot == 180 && !ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[confIdx]].rotationZ180)
        {
            rot = 0;
            var tempScale = entity.transform.localScale;
            entity.transform.localScale = new Vector3(-tempScale.x, tempScale.y, tempScale.z);
        }
        // Sets world rotation rather than local, so the parent's rotation does not add to it.
        entity.transform.eulerAngles = new Vector3(0, rot, 0);
    }
    
    /// <summary>
    /// The layer is applied to the object and its children. World z comes from LayerMgr with the
    /// target's y, so depth follows the target's vertical position.
    /// </summary>
    protected void SetLayer(GameObject entity,int confIdx)
    {
        var layer = ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[confIdx]].cameraLayer;
        NGUITools.SetLayer(entity, layer);
        Vector3 tempPos = entity.transform.position;
        tempPos.z = LayerMgr.GetLayer(layer, m_SkillBuff.aTargetUnits[0].aY);
        entity.transform.position = tempPos;
    }

    void PlayTk2dAni()
    {
        // aTk2dAniResIdxs maps the playing index to the config index whose animation name and wrap
        // mode are used.
        int idx = m_BuffResLoader.aTk2dAniResIdxs[m_Tk2dAniPlayingIdx];
        OtherUtil.CheckCollectionContain(
            ResAniConfig.dic,
            m_SkillBuff.aBuffConf.resAniIds[idx]);
        var config = ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[idx]];
        m_BuffResLoader.aTk2dAniExs[m_Tk2dAniPlayingIdx].aIsActive = true;
        
        m_BuffResLoader.aTk2dAniExs[m_Tk2dAniPlayingIdx].Play(
            config.aniName,
            (dalmetor.dalmetorAnimator.WrapMode)config.wrapMode,
            m_BuffEvent.AnimationCompleted);
    }

    public void Pause()
    {
        m_BuffResLoader.Pause();
    }
    
    public void Resume()
    {
        m_BuffResLoader.Resume();
    }


}
