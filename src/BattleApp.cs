/*
 * Runs one battle as a component that is created on demand under App's battle scene. Enter shows
 * the scene and its cameras and adds the component, and Awake then fills the static fields with
 * fresh battle managers. Start initialises those managers with the cameras, and Update ticks them
 * each frame unless the battle is paused. Exit hides the scene, destroys the object and clears the
 * statics, so the static accessors are valid only between Awake and Exit.
 */
using UnityEngine;
using dalmetor;

class BattleApp : MonoBehaviour
{
    public tk2dCamera[] Cameras;

    /// <summary>
    /// Because this state is static, only one battle can run at a time: a second BattleApp's Awake
    /// would replace all of these managers.
    /// </summary>
    static BattleApp m_BattleApp;
    static BattleMgr m_BattleMgr = null;
    static BulletMgr m_Bullet = null;
    static BuffMgr m_Buff = null;
    static SkillMgr m_Skill =null;
    static SkillCoolingTimeMgr m_SkillTime =null;
    static BeHitMgr m_BeHit = null;
    static SkillTriggerBodyMgr m_TriggerBody = null;
    static BattleCamMgr m_CamMgr;
    static BattleSceneMgr m_SceneMgr;
    static bool m_Pause;

    public static BattleApp aBattleApp
    {
        get
        {
            return m_BattleApp;
        }
    }

    public static BattleMgr aBattle
    {
        get
        {
            return m_BattleMgr;
        }
    }

    public static BulletMgr aBullet
    {
        get
        {
            return m_Bullet;
        }
    }

    public static BuffMgr aBuff
    {
        get
        {
            return m_Buff;
        }
    }

    public static SkillMgr aSkill
    {
        get
        {
            return m_Skill;
        }
    }

    public static SkillCoolingTimeMgr aSkillTime
    {
        get
        {
            return m_SkillTime;
        }
    }

    public static BeHitMgr aBeHit
    {
        get
        {
            return m_BeHit;
        }
    }

    public static SkillTriggerBodyMgr aTriggerBody
    {
        get
        {
            return m_TriggerBody;
        }
    }

    public static BattleCamMgr aCam
    {
        get 
        {
            return m_CamMgr;
        }
    }

    public static BattleSceneMgr aScene
    {
        get 
        {
            return m_SceneMgr;
        }
    }

    /// <summary>
    /// Only sets the flag that gates Update; unlike Pause, it does not call Pause on the skill,
    /// hit, buff or bullet managers.
    /// </summary>
    public static bool aPause
    {
        set 
        {
            m_Pause = value;
        }
    }

    void Awake()
    {
        m_Pause = false;
        m_BattleApp = this;
        m_CamMgr = new BattleCamMgr();
        m_SceneMgr = new BattleSceneMgr();
        m_BattleMgr = new BattleMgr();
        m_Bullet = new BulletMgr();
        m_Buff = new BuffMgr();
        m_Skill = new SkillMgr();
        m_SkillTime = new SkillCoolingTimeMgr();
        m_BeHit = new BeHitMgr();
        m_TriggerBody = new SkillTriggerBodyMgr();
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (!m_Pause)
        {
            m_TriggerBody.UpdateEx();
            m_Bullet.Update();
            m_Buff.UpdateEx();
        }

        // The skill manager's Trigger runs even while paused; every other manager is ticked only
        // when m_Pause is false.
        m_Skill.Trigger();

        if (!m_Pause)
        {
            m_SkillTime.UpdateEx();
            m_BattleMgr.UpdateEx();
            m_CamMgr.Update();
            m_SceneMgr.Update();
        }

        if (ExceptionUI.snail)
        {
            DropFrame();
        }
    }

    void DropFrame()
    {
        for (int i =0; i <60; i ++)
        {
            Debug.Log("tttttttttttttttt");
        }
    }

    /// <summary>
    /// Init runs from Start rather than Awake because Enter assigns Cameras only after AddComponent
    /// has already run Awake.
    /// </summary>
    void Init()
    {
        m_CamMgr.Init(Cameras);
        m_SceneMgr.Init(App.UI.Root.BattleScene);
        m_BattleMgr.Init();
        m_Bullet.Init();
        m_Buff.Init();
        m_Skill.Init();
    }

    void DeInit()
    {
        m_BattleMgr.DeInit();
        m_CamMgr.DeInit();
        m_SceneMgr.DeInit();
        m_BattleApp = null;
        m_BattleMgr = null;
        m_Bullet = null;
        m_Buff = null;
        m_Skill = null;
        m_SkillTime = null;
        m_BeHit = null;
        m_TriggerBody = null;
    }

    static public void SetActiveBattleScene(bool state)
    {
        App.Instance.BattleScene.SetActive(state);
        foreach (tk2dCamera cam in App.Instance.Cameras)
        {
            cam.gameObject.SetActive(state);
        }
    }

    public static void Enter()
    {
        ExceptionUI.StoreUITexture();
        SetActiveBattleScene(true);
        GameObject obj = new GameObject("tk2dObj");
        obj.transform.parent = App.Instance.BattleScene.transform;
        OtherUtil.NormalGameObj(obj);
        BattleApp mgr = obj.AddComponent<BattleApp>();
        mgr.Cameras = App.Instance.Cameras;
    }

    public void Exit()
    {
        SetActiveBattleScene(false);
        // Unity destroys objects at the end of the frame, so DeInit still runs right away and the
        // statics are cleared before the next Update.
        Destroy(this);
        Destroy(this.gameObject);
        DeInit();
    }

    public static void Pause()
    {
        // Needs an active battle, because each manager field is null before Awake and after Exit.
        m_Pause = true;
        m_Skill.Pause();
        m_BeHit.Pause();
        m_Buff.Pause();
        m_Bullet.Pause();
    }

    public static void Resume()
    {
        m_Pause = false;
        m_Skill.Resume();
        m_BeHit.Resume();
        m_Buff.Resume();
        m_Bullet.Resume();
    }
}
