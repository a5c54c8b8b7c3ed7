/*
 * Bullet that acts through animation events rather than by travelling. Its main tk2d animation
 * plays once, with its callbacks given to tk2dNoPathBulletNormalEvent. FxAni objects route their
 * string events to FxAniEvent, which applies hurt, spawns hits, or bombs and destroys the bullet.
 * Once every attached effect has loaded, m_AttachResLoaded is set and a BulletResRefresh wraps
 * those effects for subclasses.
 */
using UnityEngine;


internal class NoPathBullet : BaseBullet
{
	public const int TypeId = 302; 
	
    private tk2dNoPathBulletNormalEvent m_Tk2dAniBulletEvent;

    private int m_AttachResLoadCount;

    protected bool m_AttachResLoaded;

    protected BulletResRefresh m_ResRefresh;

    public NoPathBullet(
        BevUnit target,
        BulletConfig bulletConf,
        ImpUnitSkill skill)
        : base(target, bulletConf, skill)
    {
        m_AttachResLoadCount = 0;
        m_Tk2dAniBulletEvent = new tk2dNoPathBulletNormalEvent(this);
    }

    /// <summary>
    /// Unlike the base class, this skips the validity check and plays the animation once with
    /// completion and event callbacks.
    /// </summary>
    protected override void OnTk2dAniLoaded(int idx, int confIdx)
    {

        Tk2dLoaded(m_BulletLoader.aTk2dAniExs[idx]);

        m_BulletLoader.aTk2dAniExs[idx].Play(ResAniConfig.dic[m_BulletConf.resAniId].aniName,
                                             dalmetor.dalmetorAnimator.WrapMode.Once,
                                             m_Tk2dAniBulletEvent.AnimationCompleted,
                                             m_Tk2dAniBulletEvent.AnimationEventTriggered);

    }

    protected override void OnFxAniLoaded(int idx, int confIdx)
    {
        base.OnFxAniLoaded(idx, confIdx);
        var layer = ResAniConfig.dic[m_BulletConf.resAniId].cameraLayer;
        m_BulletEntity.aLayer = layer;
        // Depth uses the target's y rather than the owner's, so this path needs a non-null target.
        m_BulletEntity.aZ = LayerMgr.GetLayer(layer, m_UnitTarget.aY);
        var fxAnis = m_BulletLoader.aFxAnis[idx].GetComponentsInChildren<FxAni>(true);
        foreach(var fxAni in fxAnis)
        {
            fxAni.EventCallback = FxAniEvent;
        }
        m_BulletLoader.aFxAnis[idx].SetActive(true);
    }

    protected override void OnLoadedBulletAttachFx(int idx, int confIdx)
    {
        base.OnLoadedBulletAttachFx(idx, confIdx);
        ++m_AttachResLoadCount;

        // When the last attached effect has arrived, every FxAni under the bullet is hooked,
        // including those of the main art.
        if (m_AttachResLoadCount >= m_BulletAttachLoader.aFxAnis.Length)
        {
            FxAni[] fxAnis = m_BulletEntity.GetComponentsInChildren<FxAni>(true);
            if (fxAnis != null)
            {
                foreach (var fxAni in fxAnis)
                {
                    fxAni.EventCallback = this.FxAniEvent;
                }
            }
            else
            {
                Debug.LogError("fxAnis is null");
            }
            m_AttachResLoaded = true;
            m_ResRefresh = new BulletResRefresh(m_BulletAttachLoader.aFxAnis);
        }
    }

    /// <summary>
    /// "addHp" and "attack" both call OnHurt on the target. "end" bombs before destroying, so the
    /// follow-up skills are triggered first.
    /// </summary>
    protected virtual void FxAniEvent(string msg)
    {
        Logger.LogMsg(msg);
        switch (msg)
        {
            case "addHp":
                m_ImpUnitSkill.OnHurt(m_UnitTarget);
                break;
            case "attack":
                m_ImpUnitSkill.OnHurt(m_UnitTarget);
                break;
            case "beHit":
                CreateBeHit(m_UnitTarget, Vector2.zero);
                break;
            case "end":
                OnBomb();
                Destroy();
                break;
        }
    }

    /// <summary>
    /// Unregisters from BattleApp.aBullet before the base class triggers the follow-up skills.
    /// </summary>
    public override void OnBomb()
    {
        BattleApp.aBullet.RemoveBullet(this);
        base.OnBomb();
    }
}
