/*
 * Represents one projectile fired by a skill. The constructor builds a GameObject with an Entity
 * and attaches it either to the battle root or to the target unit. It does so at the target's
 * anchor offset. Init must run next to start its two ResCollection loaders. Their callbacks
 * parent, scale, layer and mirror each loaded piece to match the skill owner's facing. OnBomb
 * passes the target to TriggerBulletSkill, which spawns a follow-up impact skill for each
 * configured id. Destroy releases the loaders and the object and nulls the references; load
 * callbacks that arrive later see this through OnLoadedCheckResInValid and do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


internal class BaseBullet : IUpdate
{
    protected BulletConfig m_BulletConf;

    /// <summary>
    /// The skill impact that fired this bullet; the load callbacks read the owner's facing and y
    /// position from it.
    /// </summary>
    protected ImpUnitSkill m_ImpUnitSkill;

    /// <summary>
    /// Replaced for every id in impSkillIds, so after several ids it holds only the last impact
    /// skill created.
    /// </summary>
    protected ImpUnitSkill m_BulletImpSkill;

    protected BevUnit m_UnitTarget;
	
	/// <summary>
	/// Loads the main art; it exists only when resAniId is found in ResAniConfig.
	/// </summary>
	protected ResCollection m_BulletLoader;
    
    /// <summary>
    /// Loads the extra attached effects; it exists only when bulletAttachResAniIds is non-empty.
    /// </summary>
    protected ResCollection m_BulletAttachLoader;

    protected Entity m_BulletEntity;

    public BaseBullet(
        BevUnit target,
        BulletConfig bulletConf,
        ImpUnitSkill skill)
    {
        m_UnitTarget = target;
        m_ImpUnitSkill = skill;
        m_BulletConf = bulletConf;
        GameObject bulletGo = new GameObject(bulletConf.desc + ":bullet");
        m_BulletEntity = bulletGo.AddComponent<Entity>();

       
        // The bullet falls back to the battle root when its resource config is missing, when the
        // config is marked noParent, or when there is no target. Otherwise it moves with the
        // target.
        if (!ResAniConfig.dic.ContainsKey(m_BulletConf.resAniId) 
                || ResAniConfig.dic[m_BulletConf.resAniId].noParent 
                    || m_UnitTarget == null)
        {
            m_BulletEntity.aParent = BattleApp.aBattleApp.transform;
            OtherUtil.NormalGameObj(m_BulletEntity.aObj);
        }
        else
        {            
            m_BulletEntity.aParent = m_UnitTarget.aTrans;
            OtherUtil.NormalGameObj(m_BulletEntity.aObj);           

            // The offset comes from the target's anchor type, and z is kept at 0 so the bullet
            // stays on the target's plane.
            Vector2 offset = OtherUtil.GetUnitAnchorOffset(m_UnitTarget,m_BulletConf.anchorType);
            m_BulletEntity.aLocalPostion = new Vector3(offset.x, offset.y, 0);
        }
    }

    public Entity aEntity
    {
        get{ return m_BulletEntity;}
    }

    public BulletConfig aBulletConf
    {
        get{ return m_BulletConf;}
    }

    public ImpUnitSkill aImpUnitSkill
    {
        get{ return m_ImpUnitSkill;}
    }

    public BevUnit aUnitTarget
    {
        get{ return m_UnitTarget;}
    }

    /// <summary>
    /// Loading is asynchronous. Nothing is parented or played until the loader calls back into the
    /// On...Loaded methods with the loaded index and the config index.
    /// </summary>
    public virtual void Init()
    {
        if (ResAniConfig.dic.ContainsKey(m_BulletConf.resAniId))
        {
            m_BulletLoader = new ResCollection(OnTk2dAniLoaded, 
			                             OnTk2dSpriteLoaded,
			                             OnFxAniLoaded);
            m_BulletLoader.Init(m_BulletConf.resAniId);
        }
        // Reads Length directly, so bulletAttachResAniIds must be a non-null array.
        if (m_BulletConf.bulletAttachResAniIds.Length > 0)
        {
            m_BulletAttachLoader = new ResCollection(null, null, OnLoadedBulletAttachFx);
            m_BulletAttachLoader.Init(m_BulletConf.bulletAttachResAniIds);
        }
	}

    public virtual void UpdateEx ()
    {
		
	}

    public virtual void OnBomb()
    {
        // The single target is wrapped in a list because TriggerBulletSkill works on target lists.
        var unitlist = new List<BevUnit>();
        unitlist.Add(m_UnitTarget);
        TriggerBulletSkill(unitlist);
    }

    /// <summary>
    /// For each impact id, creates an impact skill at the bullet's world position. When the firing
    /// skill's config sets exceptTargets, the units that skill already hit are passed to be
    /// excluded.
    /// </summary>
    public void TriggerBulletSkill(List<BevUnit> targets)
    {
        if (m_BulletConf.impSkillIds != null)
        {
            foreach (var id in m_BulletConf.impSkillIds)
            {
                // The id is checked against ImpSkillConfig before the dictionary lookup below.
                OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, id);
                List<BevUnit> except = null;
                if (m_ImpUnitSkill.aImpSkillCnf.exceptTargets)
                {
                    except = m_ImpUnitSkill.aSkillTargets;
                }
                m_BulletImpSkill = Factory.CreateImpSkill(m_ImpUnitSkill.aUnitSkill, ImpSkillConfig.dic[id], m_BulletEntity.aPostion, targets, except);
                // The position is made relative to the owner and divided by the owner's absolute x
                // scale. Its x is then forced non-positive. Example: bullet (5,2), owner (1,0),
                // owner scale x -2 gives (4,2)/2 = (2,1), and then (-2,1).
                Vector2 pos = m_BulletEntity.aPostion - m_ImpUnitSkill.aUnitSkill.aSkillOwner.aPostion;
                pos /= Math.Abs(m_ImpUnitSkill.aUnitSkill.aSkillOwner.aLocalScaleX);
                pos.x = -Math.Abs(pos.x);
                m_BulletImpSkill.Execute(pos);				
            }            
		}

	}

    /// <summary>
    /// Returns without effect when the target cannot be hurt by this skill or when beHitId has no
    /// config. Otherwise the hit is registered with BattleApp.aBeHit before it is initialised at
    /// pos.
    /// </summary>
    public void CreateBeHit(BevUnit target, Vector2 pos)
    {
        if (!UnitBrainAssist.CheckReceiveHurt(target, m_ImpUnitSkill.aUnitSkill))
        {
            return;
        }
        if (!BeHitConfig.dic.ContainsKey(m_BulletConf.beHitId))
        {
            return;
        }
        BeHit hit = Factory.CreateBeHit(target, BeHitConfig.dic[m_BulletConf.beHitId]);
        if (hit == null)
        {
            Debug.LogError("the hit is null BeHitConfig id:" + m_BulletConf.beHitId);
            return;
        }
        BattleApp.aBeHit.AddHit(hit);
        hit.Init(pos);
    }

    /// <summary>
    /// The loader is destroyed before the GameObject, and the references are nulled afterwards.
    /// Load callbacks still pending then find m_BulletEntity null and return early.
    /// </summary>
    public virtual void Destroy()
    {
        if (m_BulletLoader != null)
        {
            m_BulletLoader.Destroy();
        }
        if (null != m_BulletEntity && null != m_BulletEntity.aObj)
        {
            GameObject.Destroy(m_BulletEntity.aObj);
        }
       
        m_BulletLoader = null;
        m_ImpUnitSkill = null;
        m_BulletImpSkill = null;
        m_UnitTarget = null;
        m_BulletEntity = null;

        if (m_BulletAttachLoader != null)
        {
            m_BulletAttachLoader.Destroy();
            m_BulletAttachLoader = null;
        }

    }

    /// <summary>
    /// Attaches the animation like any tk2d piece, then plays the animation name from the bullet's
    /// resource config.
    /// </summary>
    protected virtual void OnTk2dAniLoaded(int idx, int confIdx)
    {
        if (OnLoadedCheckResInValid())
        {
            return;
        }
        Tk2dLoaded(m_BulletLoader.aTk2dAniExs[idx]);

        m_BulletLoader.aTk2dAniExs[idx].Play(ResAniConfig.dic[m_BulletConf.resAniId].aniName);
    }

    void OnTk2dSpriteLoaded(int idx, int confIdx)
    {
        if (OnLoadedCheckResInValid())
        {
            return;
        }

        Tk2dLoaded(m_BulletLoader.aTk2dSpriteExs[idx]);
    }

    /// <summary>
    /// When the owner faces left, the effect is turned 180° about Y if the config allows
    /// rotationZ180. Otherwise its x scale is negated and the rotation stays 0. Example: scale
    /// (0.5,0.5,1), left-facing, no rotationZ180 gives (-0.5,0.5,1) and angles (0,0,0).
    /// </summary>
    protected virtual void OnFxAniLoaded(int idx, int confIdx)
    {
        if (OnLoadedCheckResInValid())
        {
            return;
        }

        m_BulletLoader.aFxAnis[idx].transform.parent=m_BulletEntity.aTrans;
        OtherUtil.NormalGameObj(m_BulletLoader.aFxAnis[idx]);
        SetScale(m_BulletLoader.aFxAnis[idx].transform, m_BulletConf.resAniId);
        SetLayer();

        float sign = (m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation 
			              == UnitLeftOrRight.Left) ? 180f : 0;
        if (sign == 180f && !ResAniConfig.dic[m_BulletConf.resAniId].rotationZ180)
        {
            sign = 0;
            var tempScale = m_BulletLoader.aFxAnis[idx].transform.localScale;
            m_BulletLoader.aFxAnis[idx].transform.localScale = new Vector3(-tempScale.x, tempScale.y, tempScale.z);
        }
        m_BulletLoader.aFxAnis[idx].transform.localEulerAngles = new Vector3(0, sign, 0);

        // Effects are activated only after parenting, scaling and layering are done.
        m_BulletLoader.aFxAnis[idx].SetActive(true);
    }

	
    /// <summary>
    /// The validity check is repeated here because subclasses call this directly from their own
    /// callbacks.
    /// </summary>
    protected void Tk2dLoaded(Entity entity)
    {
        if (OnLoadedCheckResInValid())
        {
            return;
        }

        entity.aParent = m_BulletEntity.aTrans;
        OtherUtil.NormalGameObj(entity.aObj);

        SetScale(entity.aTrans, m_BulletConf.resAniId);
        SetLayer();

        float sign = (m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation
                          == UnitLeftOrRight.Left) ? -1 : 1;
        // Mirrors by negating x scale for a left-facing owner; z scale is forced to 1.
        entity.aLocalScale = new Vector3(entity.aLocalScaleX * sign, entity.aLocalScaleY, 1);
    }

    /// <summary>
    /// When the bullet is parented to the target, the target's BattleUnitScale is divided out so
    /// the art keeps its own size. Example: unit scale (2,0.5) gives local scale (0.5,2,1).
    /// </summary>
    protected void SetScale(Transform trans, int resConfId)
    {
        OtherUtil.CheckCollectionContain(ResAniConfig.dic, resConfId);
        if (ResAniConfig.dic[resConfId].noParent || m_UnitTarget == null)
        {
            trans.localScale = Vector3.one;
        }
        else
        {
            trans.localScale = new Vector3(
                1 / m_UnitTarget.BattleUnitScale.x,
                1 / m_UnitTarget.BattleUnitScale.y,
                1);
        }
    }

    /// <summary>
    /// Takes the camera layer from the main resource config, or else from the first attach id, so
    /// one of the two must be configured. Depth z comes from LayerMgr using that layer and the
    /// owner's y.
    /// </summary>
    protected void SetLayer()
    {
        int layer = 0;
        if (ResAniConfig.dic.ContainsKey(m_BulletConf.resAniId))
        {
            layer = ResAniConfig.dic[m_BulletConf.resAniId].cameraLayer;
        }
        else
        {
            layer = ResAniConfig.dic[m_BulletConf.bulletAttachResAniIds[0]].cameraLayer; 
        }
        
        m_BulletEntity.aLayer = layer;
        m_BulletEntity.aZ = LayerMgr.GetLayer(layer,m_ImpUnitSkill.aUnitSkill.aSkillOwner.aY);
    }

    /// <summary>
    /// idx indexes the loaded objects, while confIdx indexes bulletAttachResAniIds. The layer is
    /// applied to the whole bullet object through NGUITools.SetLayer.
    /// </summary>
    protected virtual void OnLoadedBulletAttachFx(int idx, int confIdx)
    {
        if (OnLoadedCheckResInValid())
        {
            return;
        }

        m_BulletAttachLoader.aFxAnis[idx].transform.parent = m_BulletEntity.aTrans;
        NGUITools.SetLayer(m_BulletEntity.aObj, ResAniConfig.dic[m_BulletConf.bulletAttachResAniIds[confIdx]].cameraLayer);

        OtherUtil.NormalGameObj(m_BulletAttachLoader.aFxAnis[idx]);
        Transform tempObj = m_BulletAttachLoader.aFxAnis[idx].transform;
        SetScale(tempObj, m_BulletConf.bulletAttachResAniIds[confIdx]);

        float sign = (m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation
                == UnitLeftOrRight.Left) ? -1 : 1;
        // A left-facing owner is shown by a 180° Y rotation with a positive scale when
        // rotationZ180 is set, and otherwise by a negative x scale.
        if (ResAniConfig.dic[m_BulletConf.bulletAttachResAniIds[confIdx]].rotationZ180 && sign == -1)
        {
            sign = 1;
            m_BulletAttachLoader.aFxAnis[idx].transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        m_BulletAttachLoader.aFxAnis[idx].transform.localScale = new Vector3(tempObj.localScale.x * sign, tempObj.localScale.y, 1);
    }

    /// <summary>
    /// Returns true once the bullet is gone. That is either after Destroy nulled the entity, or
    /// when Unity has destroyed its GameObject, which the ! operator on a UnityEngine.Object
    /// detects.
    /// </summary>
    bool OnLoadedCheckResInValid()
    {
        if (m_BulletEntity == null || !m_BulletEntity.aObj)
        {
            return true;
        }
        return false;
    }

  

    /// <summary>
    /// Pause and Resume forward only to the loaders that were created.
    /// </summary>
    public void Pause()
    {
        if (m_BulletLoader != null)
        {
            m_BulletLoader.Pause();
        }
        if (m_BulletAttachLoader != null)
        {
            m_BulletAttachLoader.Pause();
        }
    }
    public void Resume()
    {
        if (m_BulletLoader != null)
        {
            m_BulletLoader.Resume();
        }
        if (m_BulletAttachLoader != null)
        {
            m_BulletAttachLoader.Resume();
        }
    }
}
