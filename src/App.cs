/*
 * Boots the game from one persistent MonoBehaviour that owns the app-wide managers and exposes
 * each through a static property that reads the single instance. Awake stores the instance, keeps
 * the object across scene loads and runs Init. Init sets platform options, starts the resource,
 * crash and audio systems, wires RPC connect events into the state manager and initialises the
 * managers. Start then activates the first state. Unity's per-frame, GUI and level-load callbacks
 * are forwarded to the managers in a fixed order, and quitting runs DeInit to shut them down.
 */
using System;
using UnityEngine;
using UnityFramework.Resource;
using dalmetor;

using tutorial;

class App : MonoBehaviour
{
    public tk2dCamera[] Cameras;
    public GameObject   BattleScene;
    public GraphicsResMgr _GraphicsMgr;

    bool _running = false;

    // helper class
    ClockMgr _clock = new ClockMgr();
    PropMgr _prop = new PropMgr();
    RPCMgr _rpc = new RPCMgr();
    StateMgr _state = new StateMgr();
    AudioMgr _audio = new AudioMgr();
    SceneMgr _scene = new SceneMgr();
    UIMgr _ui = new UIMgr();
    PlayBackMgr m_playback = new PlayBackMgr();
	GameHintManager _hintManager = new GameHintManager();
    UpgradeManager _upgrade = new UpgradeManager();
    PlatMgr _platMgr = new PlatMgr();
    FirstBattlePrepareMgr _firstBattleMgr = new FirstBattlePrepareMgr();

    // singleton
    private App()
    {
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The static manager properties below dereference it,
    /// so reading them before Awake or after the object is destroyed throws a
    /// NullReferenceException.
    /// </summary>
    static App _instance = null;
    static public App Instance
    {
        get { return _instance; }
    }

    public bool IsRunning
    {
        get { return this._running; }
    }

    public static ClockMgr Clock
    {
        get { return Instance._clock; }
    }

    public static RPCMgr RPC
    {
        get
        {
            return Instance._rpc;
        }
    }

    public static PropMgr Prop
    {
        get
        {
            return Instance._prop;
        }
    }

    public static StateMgr State
    {
        get { return Instance._state; }
    }

    public static AudioMgr Audio
    {
        get { return Instance._audio; }
    }

    public static SceneMgr Scene
    {
        get { return Instance._scene; }
    }

    public static UIMgr UI
    {
        get { return Instance._ui; }
    }

    public static PlayBackMgr Playback
    {
        get
        {
            return Instance.m_playback;
        }
    }

    public static GameHintManager HintManager
    {
        get
        {
            return Instance._hintManager;
        }
    }

    public static UpgradeManager Upgrade
    {
        get
        {
            return Instance._upgrade;
        }
    }

    public static GraphicsResMgr GraphicsMgr
    {
        get
        {
            return Instance._GraphicsMgr;
        }
    }

    public static PlatMgr PlatMgr
    {
        get
        {
            return Instance._platMgr;
        }
    }

    public static FirstBattlePrepareMgr FirstBattleMgr
    {
        get { return Instance._firstBattleMgr; }
    }

    /// <summary>
    /// Unlike the other managers this one is static, so aTimer can be read with no App instance; it
    /// still advances only through Update.
    /// </summary>
    static TimerMgr _timerMgr = new TimerMgr();
    public static TimerMgr aTimer
    {
        get
        {
            return _timerMgr;
        }
    }

    void Init()
    {
        UFResource.SetDebug(false);

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            Application.runInBackground = true;
        }

        Application.targetFrameRate = 45;
        
        UFResource.Init(string.Empty);

        CrashReporter.Init();
        ExceptionUI.Init();
        dalmetorSystem.Init();
        AudioMgr.Start();

        // The RPC manager reports connects and disconnects straight to the state manager; these
        // handlers are wired before any of the managers below is initialised.
        RPC.OnConnected = _state.OnConnected;
        RPC.OnDisConnected = _state.OnDisConnected;

        Scene.Init();
        UI.Init();
        State.Init();
        _hintManager.Init();
        _platMgr.Init();

        // Replaces whatever the Inspector assigned to _GraphicsMgr with the GraphicsResMgr found
        // on this GameObject.
        _GraphicsMgr = GetComponent<GraphicsResMgr>();

        Prop.Account.LoadSetting();
	}

    void DeInit()
    {
        // One try block covers every shutdown step, so an exception in one step is logged and the
        // steps after it are skipped.
        try
        {
            State.DeInit();
            UI.DeInit();
            Scene.DeInit();
            _hintManager.DeInit();
            RPC.CloseServer();
            UFResource.DeInit();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);

        Init();
    }

    /// <summary>
    /// Start runs after every Awake, so all managers are initialised before the first state becomes
    /// active; the screen is also kept from sleeping.
    /// </summary>
    void Start()
	{
        State.SetActive(StateID.UPGRADE_STATIE);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void Update()
    {
        Clock.Update();
        RPC.Update();
        State.Update();
        UI.Update();

        m_playback.UpdateEx();

        AudioMgr.Update();
        _timerMgr.Update(Time.deltaTime);
        
        // GetMouseButton is true on every frame the left button is held, so a held press calls
        // OnAnyClick once per frame, not once per click.
        if (Input.GetMouseButton(0))
        {
            TutorialManager.Get().OnAnyClick();
        }

        FirstBattleMgr.Update();
    }

    void FixedUpdate()
    {
        State.FixedUpdate();
    }

    void LateUpdate()
    {
        State.LateUpdate();
        UI.LateUpdate();
    }

    void OnGUI()
    {
        State.OnGUI();
    }

    void OnLevelWasLoaded()
    {
         Scene.OnLevelWasLoaded();
    }

    void OnApplicationQuit()
    {
        DeInit();
    }

    void OnApplicationFocus(bool focusStat)
    {
        // On regaining focus outside the Windows and macOS editors, asks the server to resync the
        // player's time.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor && focusStat && RPC != null)
        {
            RPC.Remote.playerSyncTime();
        }
    }
}
