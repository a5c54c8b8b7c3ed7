/*
 * Runs one battle: PVE from config waves, a demo battle from robot configs, a camp battle, or a
 * report replay. A StartBattle overload builds and sorts both sides, registers unfinished
 * tutorials, then sets Init and enters BattleApp. Update then counts each wave's 90000 ms down,
 * ends the battle on timeout, hero wipe or final-wave clear, and pauses between waves until
 * OnNewWave resumes. Win and Loss may wait for an end-of-battle tutorial, and Exit resets the
 * battle data and releases resources.
 */
using System;
using System.Collections.Generic;
using tutorial;
using UnityEngine;

class BattleState : BaseState
{
    /// <summary>
    /// Scheduled energy refill: once ElapseTime in ms passes Tick times 1000, Update sets the unit
    /// with HeroID to UnitProp.MAX_EP.
    /// </summary>
    class HelpAddEpData
    {
        public int HeroID;
        public float Tick;
        public int EpValue;
    }

    enum Status
    {
        InValid,//占位  不使用
        Init,   //初始化
        Runing,//游戏中
        Pausing,//暂停中
        SwitchWave, //换波
        BattleEndTutorial, //结束回合教学引导中
        ShowResult,         //显示结果界面中

    }
    /// <summary>
    /// InValid means no outcome yet; the end-tutorial branch of Update then calls neither Win nor
    /// Loss.
    /// </summary>
    enum BattleResult
    {
        InValid,
        Win,
        Lose,
    }

    #region attrib
    /// <summary>
    /// Assigned only by CreateSID.
    /// </summary>
    private string _sid;
    /// <summary>
    /// link to the pveID in config, must unqiue
    /// </summary>
    private int _pveID;
	/// <summary>
	/// Set only by the camp StartBattle overload; used by CampConf and sent in campBattleEnd.
	/// </summary>
	private int _campID;

    /// <summary>
    /// heros in this pve battle
    /// </summary>
    private List<UnitProp> _heros = new List<UnitProp>();
    /// <summary>
    /// enemies at each wave
    /// </summary>
    private List<UnitProp>[] _enemies = new List<UnitProp>[3];

    /// <summary>
    /// bonus config got from summary API
    /// </summary>
    private BattleBonusWrap _bonus;

    //bonuses got
    private List<ItemProp> _itemsGotten = new List<ItemProp>();

    /// <summary>
    /// While true, Update skips the timer, the death checks and the energy refills. ResetBattle,
    /// OnBattleEnd, Win, Loss and ClearWave set it, and OnNewWave clears it.
    /// </summary>
    private bool _pauseTime;
    /// <summary>
    /// Filled by StoreBossProp with the first configured monster of wave 3, or left null when that
    /// wave is empty.
    /// </summary>
    private UnitProp _bossProp;

    /// <summary>
    /// cur wave to fight
    /// </summary>
    private int _curWave;
    /// <summary>
    /// Set when the current wave's enemies are all dead and cleared again by MoveNextWave, so
    /// Update stops its checks in between.
    /// </summary>
    private bool _waveCleared;

    private BattleType m_battleType;


    /// <summary>
    /// These flags make BattleStart and WaveStart fire once each; OnNewWave re-arms only the wave
    /// flag.
    /// </summary>
    private bool m_bTriggerStartEvent = false;
    private bool m_bTrriggerWaveStartEvent = false;

    /// <summary>
    /// Tutorials started for this battle; EndBattle clears and finishes each one.
    /// </summary>
    private List<int> m_battleTutorialList = new List<int>();
    //结束回合的教学引导ID
    private int m_battleEndTutorial = -1;

    private Status m_status = Status.InValid;
    /// <summary>
    /// Kept so the deferred end-tutorial branch in Update can still call Win or Loss.
    /// </summary>
    private BattleResult m_result = BattleResult.InValid;

    //驱动版帮助补怒气列表
    private List<HelpAddEpData> m_helpAddEpDataList = null;

    /// <summary>
    /// Snapshots taken in OnBattleEnd for the left and right sides, read back by OnCampBattleEnd.
    /// </summary>
    private List<BattleUnitProp> m_battleEndLeftUnitPropList;
    private List<BattleUnitProp> m_battleEndRightUnitPropList;
    #endregion

    #region result report
    public BattleReportInfo ReportInfo
    {
        get;
        set;
    }
    #endregion

    #region prop accessor
    public List<UnitProp> Heros
    {
        get
        {
            return _heros;
        }
    }
    public List<UnitProp>[] Enemies
    {
        get
        {
            return _enemies;
        }
    }
    public List<ItemProp> ItemsGotten
    {
        get
        {
            return _itemsGotten;
        }
    }
    public int PveID
    {
        get
        {
            return _pveID;
        }
    }
    public PVEConfig PveConf
    {
        get
        {
            // Returns null for any ID missing from the config, including the 0 set by ResetBattle
            // and the -1 used by non-PVE battles.
            return PVEConfig.dic.ContainsKey(_pveID) ? PVEConfig.dic[_pveID] : null;
        }
    }
    public PVEGroupConfig PVEGroupConf
    {
        get
        {
            // Indexes the group dictionary directly, so the config's pveGroupID must exist there.
            return PveConf != null ? PVEGroupConfig.dic[PveConf.pveGroupID] : null;
        }
    }

	public CampConfig CampConf
	{
		get {
			return CampConfig.dic.ContainsKey(_campID) ? CampConfig.dic[_campID] : null;
		}
	}
    public BattleBonusWrap BonusWrap
    {
        get
        {
            return _bonus;
        }
    }
    public UnitProp BossProp
    {
        get
        {
            return _bossProp;
        }
    }
    public int HeroExps
    {
        get
        {
            // Looked up in the PVE config bonus list, so non-PVE battles give 0.
            return GetBonusValue(PlayerProp.AwardType.HERO_EXP);
        }
    }
    public int ExpGotten
    {
        get
        {
            return GetBonusValue(PlayerProp.AwardType.EXP);
        }
    }
    public int CoinGotten
    {
        get;
        set;
    }

    public int CurWave
    {
        get
        {
            return _curWave;
        }
    }
    public bool WaveCleared
    {
        get
        {
            return _waveCleared;
        }
    }
    public int MaxWave
    {
        get
        {
            // Counts waves from the last non-empty one: wave3 non-empty gives 3, else wave2
            // non-empty gives 2, else 1. A battle with no PVE config also gives 1.
            return PveConf != null ? PveConf.wave3.Length > 0 ? 3 : PveConf.wave2.Length > 0 ? 2 : 1 : 1; 
        }
    }
    public BattleType BattleType
    {
        get
        {
            return m_battleType;
        }
    }
    /// <summary>
    /// ms since in battle state
    /// </summary>
    public long ElapseTime
    {
        get
        {
            // RemainTime goes back to 90000 in OnNewWave, so this counts from the start of the
            // current wave: RemainTime 87500 gives 2500.
            return 90000L - RemainTime;
        }
    }

    /// <summary>
    /// Update lowers this by the frame's milliseconds, and the battle is lost once it reaches 0 or
    /// below.
    /// </summary>
    public long RemainTime
    {
        get;
        set;
    }
    public bool PauseTime
    {
        get
        {
            return _pauseTime;
        }
        set
        {
            _pauseTime = value;
        }
    }
    public int WinStar
    {
        get;
        set;
    }
    /// <summary>
    /// set a guid used by battle client => battle server
    /// </summary>
    public string CreateSID()
    {
        // Replaces the stored ID each call and returns the new one.
        _sid = SysUtil.CreateGUID();
        return _sid;
    }
	
    #endregion

    /// <summary>
    /// Each wave slot gets a list before ResetBattle runs, because ResetBattle calls Clear on all
    /// three.
    /// </summary>
    public BattleState() : base(StateID.BATTLE_STATE)
    {
        for (int i = 0; i < _enemies.Length; i++)
        {
            _enemies[i] = new List<UnitProp>();
        }
        ResetBattle();
        
    }

    #region event

    public override void Enter()
    {
        base.Enter();

        // Only the status and result are reset here; the battle data is reset by the constructor
        // and by Exit.
        m_status = Status.InValid;
        m_result = BattleResult.InValid;

        AudioMgr.PlayBGM("bgm_battle");
        AudioMgr.PlaySE("battle_begin");
    }

    public override void Exit()
    {
        // Hides the frames, clears the battle data, exits BattleApp and finishes tutorials, then
        // tears down playback and frees pooled and unused assets.
        base.Exit();
        ResetBattle();
        EndBattle();
		App.Playback.DeInit();
        ResManager.ReleaseAllResource();
		UnityFramework.Runtime.UFRuntime.ClearObjectPool();
        UnityFramework.Resource.UFResource.ClearUnusedResourceObject();
        UnityEngine.Resources.UnloadUnusedAssets();
    }

    public override void Update()
    {
        base.Update();

        // Init moves to Runing once BattleApp has created its battle, which happens after
        // LoadBattleLevel calls BattleApp.Enter.
        if (m_status == Status.Init && BattleApp.aBattle != null)
        {
            m_status = Status.Runing;            
        }

        if (BattleApp.aBattle == null)
        {
            return;
        }

        // While the end-of-battle tutorial runs, timers and death checks stop; the saved result is
        // applied once, when the tutorial reports it is finished.
        if (m_status == Status.BattleEndTutorial)
        {
            if (Singleton<TutorialManager>.Get().IsTutorialFinishOp(m_battleEndTutorial))
            {
                m_status = Status.ShowResult;
                if (m_result == BattleResult.Win)
                {
                    Win();  
                }
                else if (m_result == BattleResult.Lose)
                {
                    Loss();  
                }
            }

            return;
        }

        // ElapseTime above 2500 means RemainTime has dropped below 87500 in the current wave.
        if (!m_bTriggerStartEvent&&ElapseTime > 2500L)
        {
            m_bTriggerStartEvent = true;
            Singleton<TutorialManager>.Get().SendEvent(new BattleStart());
        }

        if(!m_bTrriggerWaveStartEvent && ElapseTime > 2500L)
        {
            m_bTrriggerWaveStartEvent = true;
            Singleton<TutorialManager>.Get().SendEvent(new WaveStart(_curWave));
        }

        bool bFinished = false;
        // Nothing below runs while paused or between waves, so each end condition is checked only
        // in live play.
        if (!PauseTime && !WaveCleared)
        {
            RemainTime -= App.Clock.DeltaMillis;
            //
            // 战斗超过限定时间 或者 我方全灭， 战斗结束
            //
            if (RemainTime <= 0 || AllHeroDead())
            {
                bFinished = true;
                m_result = BattleResult.Lose;
            }

            //
            // 判断敌人是否全灭 ,如果胜利则战斗结束
            if (AllEnemiesDead())
            {
                _waveCleared = true;
                // The enemy check runs after the loss check, so if heroes and the last wave's
                // enemies all die in the same frame, the result is overwritten to Win.
                if (CurWave == MaxWave)
                {
                    bFinished = true;
                    m_result = BattleResult.Win;
                }
                else
                {
                    // A non-final wave pauses here; play resumes only after OnNewWave.
                    ClearWave();
                }
            }

            if (bFinished)
            {
                // OnBattleEnd may switch to BattleEndTutorial; the outcome is then applied later
                // by the tutorial branch above.
                OnBattleEnd();
                if (m_status != Status.BattleEndTutorial)
                {
                    if (m_result == BattleResult.Win)
                    {
                        Win();
                    }
                    else if (m_result == BattleResult.Lose)
                    {
                        Loss();
                    }
                }
            }

            //
            // update helpaddep
            //
            if (m_helpAddEpDataList != null && m_helpAddEpDataList.Count > 0)
            {
                // Only the head entry is checked, so the list must be in ascending Tick order and
                // at most one refill happens per frame. Tick 3 fires once ElapseTime passes 3000.
                HelpAddEpData helpAddEpData = m_helpAddEpDataList[0];
                if (helpAddEpData.Tick * 1000f < ElapseTime)
                {
                    m_helpAddEpDataList.RemoveAt(0);

                    // If no unit has that hero ID, the entry is still removed and nothing is
                    // refilled.
                    BevUnit BevUnit = BattleApp.aBattle.GetBevUnitByHeroID(helpAddEpData.HeroID);
                    if (BevUnit != null)
                    {
                        BevUnit.aUnitAttribute.aUnitProp.CurEP = UnitProp.MAX_EP;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Snapshots both sides (true for left, false for right) before pausing, drops pending refills
    /// and, when an end tutorial is pending, starts it and sends BattleEnd.
    /// </summary>
    private void OnBattleEnd()
    {
        //战斗数据保存
        m_battleEndLeftUnitPropList = BattleApp.aBattle.SaveBattleUnitProp(true);
        m_battleEndRightUnitPropList = BattleApp.aBattle.SaveBattleUnitProp(false);
        PauseTime = true;
        if (m_helpAddEpDataList != null)
        {
            m_helpAddEpDataList.Clear();
        }
        // -1 means no end tutorial; the StartBattle overloads set it only when the configured
        // tutorial is unfinished.
        if (m_battleEndTutorial > 0)
        {
            //battle终止时需要暂停跳转
            m_status = Status.BattleEndTutorial;
            Singleton<TutorialManager>.Get().Init(m_battleEndTutorial);
            Singleton<TutorialManager>.Get().SendEvent(new BattleEnd());
        }
    }

    public void Win()
    {
        AudioMgr.PlayBGM("bgm_battle_win", false);
        PauseTime = true;
        if (m_battleType == BattleType.PVE)
        {
            WinStar = 0;
            // Stars start at 3 and drop by one per dead hero, never below 1: 3 heroes with 2 dead
            // gives 3, 2, 1; with all dead it stays 1. Without appraisal it stays 0.
            if (PveConf != null && PveConf.isAppraisal)
            {
                WinStar = 3;
                for (int i = 0; i < _heros.Count; i++)
                {
                    if (_heros[i].Dead)
                    {
                        WinStar = Math.Max(WinStar - 1, 1);
                    }
                }
            }
            
            AudioMgr.PlaySE("battle_cheer");
            // A replay shows the battle again and earns nothing.
            if (App.Playback.GetMode() != PlayBackMgr.Mode.Replay)
            {
                App.RPC.Remote.pveBattleWin(_pveID, WinStar);
            }
        }
        else if (m_battleType == BattleType.PVP || m_battleType == BattleType.PVP_REPLAY)
        {
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.OnBattleEnd(true);
            }
            AudioMgr.PlaySE("battle_cheer");
        }
        else if (m_battleType == BattleType.DemoBattle)
        {
            // A demo win hands the player's first hero to PushAddNewHero and returns to the hall.
            App.Prop.PushAddNewHero(App.Prop.Heros[0]);
            HallState.EnterState();
        }
        else if (m_battleType == BattleType.CAMP)
        {
            AudioMgr.PlaySE("battle_cheer");
            // Camp results are sent to the server before the battle frame is told.
            OnCampBattleEnd(true);
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.OnBattleEnd(true);
            }
        }

        // Runs after the battle-type branches, for any battle type.
        if (SysConf.LOCAL_TEST)
        {
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.OnBattleEnd(true);
            }
        }
    }

    /// <summary>
    /// Copies the end snapshots into index-aligned arrays for campBattleEnd. Each left unit's HP
    /// and EP rates are also written back to the hero with the same UID. The HeroProp cast in the
    /// loop works because camp heroes are built as HeroProp.
    /// </summary>
    private void OnCampBattleEnd(bool isWin)
    {
        long[] leftUIDs = new long[m_battleEndLeftUnitPropList.Count];
        double[] leftHPRates = new double[m_battleEndLeftUnitPropList.Count];
        double[] leftEPRates = new double[m_battleEndLeftUnitPropList.Count];
        long[] rightUIDs = new long[m_battleEndRightUnitPropList.Count];
        double[] rightHPRates = new double[m_battleEndRightUnitPropList.Count];
        double[] rightEPRates = new double[m_battleEndRightUnitPropList.Count];

        for (int i = 0; i < m_battleEndLeftUnitPropList.Count; i++)
        {
            leftUIDs[i] = m_battleEndLeftUnitPropList[i].UID;
            leftHPRates[i] = m_battleEndLeftUnitPropList[i].HPRate;
            leftEPRates[i] = m_battleEndLeftUnitPropList[i].EPRate;
            foreach (HeroProp hero in Heros)
            {
                if (hero.UID == leftUIDs[i])
                {
                    hero.SetCampHPRate(leftHPRates[i]);
                    hero.SetCampEPRate(leftEPRates[i]);
                    break;
                }
            }
        }

        for (int i = 0; i < m_battleEndRightUnitPropList.Count; i++)
        {
            rightUIDs[i] = m_battleEndRightUnitPropList[i].UID;
            rightHPRates[i] = m_battleEndRightUnitPropList[i].HPRate;
            rightEPRates[i] = m_battleEndRightUnitPropList[i].EPRate;
        }

        App.RPC.Remote.campBattleEnd(_campID, isWin, leftUIDs, leftHPRates, leftEPRates, rightUIDs, rightHPRates, rightEPRates);
    }

    /// <summary>
    /// Marks the wave switch, pauses the timer and skill time, tells the frame and drops pending
    /// refills; OnNewWave undoes the pauses.
    /// </summary>
    public void ClearWave()
    {
        m_status = Status.SwitchWave;
        PauseTime = true;
        BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        if (frame != null)
        {
            frame.OnWaveCleared();
        }

        BattleApp.aSkillTime.Pause();
        if (m_helpAddEpDataList != null)
        {
            m_helpAddEpDataList.Clear();
        }
    }

    public void Loss()
    {
        AudioMgr.PlayBGM("bgm_battle_lose", false);
        PauseTime = true;

        if (m_battleType == BattleType.PVE || m_battleType == BattleType.PVP ||
            m_battleType == BattleType.PVP_REPLAY)
        {
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.OnBattleEnd(false);
            }
        }
        else if (m_battleType == BattleType.DemoBattle)
        {
            //失败给预设英雄
            App.Prop.PushAddNewHero(App.Prop.GetHeroByID(PlayerInitConfig.dic[0].heroIDs[0]));
            HallState.EnterState();
        }
        else if (m_battleType == BattleType.CAMP)
        {
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.OnBattleEnd(false);
            }
            OnCampBattleEnd(false);
        }
    }

    /// <summary>
    /// In PVP the player's side comes from GetPlayerHero. An empty list counts as all dead, so the
    /// battle is lost on the first checked frame.
    /// </summary>
    private bool AllHeroDead()
    {
        List<UnitProp> heroProps = null;
        heroProps = _heros; 

        if (m_battleType == BattleType.PVP || m_battleType == BattleType.PVP_REPLAY)
        {
            heroProps = GetPlayerHero();
        }

        for (int i = 0; i < heroProps.Count; i++)
        {
            if (!heroProps[i].Dead)
            {
                return false;
            }
        }
        return true;
    }

    private bool AllEnemiesDead()
    {
        // Wave numbers start at 1, so wave 1 reads slot 0 and wave 3 reads slot 2; an empty wave
        // counts as cleared.
        List<UnitProp> unitProps = _enemies[Math.Max(0, CurWave - 1)];

        if (m_battleType == BattleType.PVP || m_battleType == BattleType.PVP_REPLAY)
        {
            unitProps = GetEnemyHero();
        }

        for (int i = 0; i < unitProps.Count; i++)
        {
            if (!unitProps[i].Dead)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every unit not on the left side is killed through its brain, so the normal death checks in
    /// Update end the wave.
    /// </summary>
    public void KillAllEnemies()
    {
        List<BevUnit> bevUnitList = BattleApp.aBattle.aBevUnitList;
        if (bevUnitList != null)
        {
            for (int i = 0; i < bevUnitList.Count; i++)
            {
                if (bevUnitList[i].aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    continue;
                }
                bevUnitList[i].aUnitBrain.KillSelf();
            }
        }
    }
    #endregion

    #region func
    /// <summary>
    /// called in loading state
    /// </summary>
    /// <param name="pveID"></param>
    /// <param name="heros"></param>
    public void StartBattle(int pveID, List<HeroProp> heros)
    {
        // Passing no bonus makes GetMonsterItems return null for every monster.
        StartBattle(pveID, heros, null);
    }
    /// <summary>
    /// v1.0 battle demo
    /// </summary>
    /// <param name="demoBattleID"></param>
    public void StartBattle(int demoBattleID)
    {
        // Starts recording when playback is idle; a running mode is left unchanged.
        if (App.Playback.GetMode() == PlayBackMgr.Mode.None)
        {
            App.Playback.Play(PlayBackMgr.Mode.Record);
        }
        DemoBattleConfig conf = DemoBattleConfig.dic[demoBattleID];
        ArenaRobotConfig leftRobotConf = ArenaRobotConfig.dic[conf.leftRobotTeam];
        ArenaRobotConfig rightRobotConf = ArenaRobotConfig.dic[conf.RightRobotTeam];

        List<HeroProp> lHeroProps = new List<HeroProp>();
        for (int i = 0; i < leftRobotConf.robots.Length; i++)
        {
            RobotConfig robotConf = RobotConfig.dic[leftRobotConf.robots[i]];
            HeroProp robotHero = new HeroProp(robotConf.heroID);
            // Left robots get UIDs -9600, -9599 and so on, right robots -9500 upward; PVE monsters
            // use -9900, -9800 and -9700 per wave.
            robotHero.SetUID(-9600 + i);
            robotHero.Level = robotConf.level;
            robotHero.Grade = robotConf.grade;
            robotHero.Star = robotConf.star;
            foreach (int equipID in robotConf.equips)
            {
                robotHero.EquipDic.Add(equipID, 0);
            }
            for (int j = 0; j < robotConf.skillIDs.Length; j++)
            {
                // skillIDs and skillLvs are index-aligned, so skillLvs needs at least as many
                // entries.
                robotHero.SkillDic.Add(robotConf.skillIDs[j], robotConf.skillLvs[j]);
            }
            robotHero.ResetProp();
            lHeroProps.Add(robotHero);
        }

        List<HeroProp> rHeroProps = new List<HeroProp>();
        for (int i = 0; i < rightRobotConf.robots.Length; i++)
        {
            RobotConfig robotConf = RobotConfig.dic[rightRobotConf.robots[i]];
            HeroProp robotHero = new HeroProp(robotConf.heroID);
            robotHero.SetUID(-9500 + i);
            robotHero.Level = robotConf.level;
            robotHero.Grade = robotConf.grade;
            robotHero.Star = robotConf.star;
            foreach (int equipID in robotConf.equips)
            {
                robotHero.EquipDic.Add(equipID, 0);
            }
            for (int j = 0; j < robotConf.skillIDs.Length; j++)
            {
                robotHero.SkillDic.Add(robotConf.skillIDs[j], robotConf.skillLvs[j]);
            }
            robotHero.ResetProp();
            rHeroProps.Add(robotHero);
        }

        // Only unfinished tutorials are started and listed, so EndBattle finishes just the ones
        // this battle began.
        foreach(int tutorialID in conf.tutorialID)
        {
            if(Singleton<TutorialManager>.Get().IsTutorialFinished(tutorialID))
            {
                continue;
            }
            m_battleTutorialList.Add(tutorialID);
            Singleton<TutorialManager>.Get().Init(tutorialID);
        }

        if (!Singleton<TutorialManager>.Get().IsTutorialFinished(conf.endBattleTutorialID))
        {
            m_battleEndTutorial = conf.endBattleTutorialID;
        }

        // The refill schedule is built only for demo battles, from three index-aligned config
        // arrays.
        m_helpAddEpDataList = new List<HelpAddEpData>();
        for (int i = 0; i < conf.epAddHeroIDs.Length; i++)
        {
            m_helpAddEpDataList.Add(new HelpAddEpData { HeroID = conf.epAddHeroIDs[i], EpValue = conf.epAddPoints[i], Tick = conf.epAddTicks[i] });
        }

        // Goes through the shared two-team overload with the demo battle type.
        StartBattle(lHeroProps, rHeroProps, conf.scene, BattleType.DemoBattle);
    }

	/// <summary>
	/// called in loading state
	/// </summary>
	/// <param name="pveID"></param>
	/// <param name="heros"></param>
	/// <param name="bonusWrap"></param>
	public void StartBattle(int pveID, List<HeroProp> heros, BattleBonusWrap bonusWrap)
    {
        // The creation record holds only the PVE ID and heroes; enemies come from the config.
        if (App.Playback.GetMode() == PlayBackMgr.Mode.None)
        {
            App.Playback.Play(PlayBackMgr.Mode.Record);
        }
        //record data
        if (App.Playback.GetMode() == PlayBackMgr.Mode.Record)
        {
            PlayBackCreateBattle create = new PlayBackCreateBattle();
            create.PVEID = pveID;
            create.Heros = heros;
            App.Playback.Enquene(create);
        }


        m_battleType = BattleType.PVE;
        _pveID = pveID;
        _bonus = bonusWrap;
        // With an unknown PVE ID nothing else runs: no enemies, no frame and no level load.
        if (PveConf != null)
        {
            _heros = GetSortedUnits<HeroProp>(heros);
            
            for (int j = 0; j < PveConf.wave1.Length; j++)
            {
               MonsterProp monster = new MonsterProp(PveConf.wave1[j]);
               // Monster UIDs count up from a fixed negative base per wave, and the wave number
               // passed to GetMonsterItems is 1-based.
               monster.SetUID(-9900 + j);
               monster.SetDeadItems(GetMonsterItems(1, j));
               _enemies[0].Add(monster);
			}
			for (int j = 0; j < PveConf.wave2.Length; j++)
			{
				MonsterProp monster = new MonsterProp(PveConf.wave2[j]);
				monster.SetUID(-9800 + j);
				monster.SetDeadItems(GetMonsterItems(2, j));
				_enemies[1].Add(monster);
			}
			for (int j = 0; j < PveConf.wave3.Length; j++)
			{
				MonsterProp monster = new MonsterProp(PveConf.wave3[j]);
				monster.SetUID(-9700 + j);
				monster.SetDeadItems(GetMonsterItems(3, j));
				_enemies[2].Add(monster);
			}
			// Runs before sorting, so the boss is the first monster in wave 3's config order.
			StoreBossProp();
			for (int i = 0; i < _enemies.Length; i++)
			{
				if (_enemies[i] != null)
				{
					_enemies[i] = GetSortedUnits<UnitProp>(_enemies[i]);
				}
			}

            App.UI.Active(FrameID.BATTLE_FRAME);

            foreach (int tutorialID in PveConf.tutorialIDs)
            {
                if (Singleton<TutorialManager>.Get().IsTutorialFinished(tutorialID))
                {
                    continue;
                }
                m_battleTutorialList.Add(tutorialID);
                Singleton<TutorialManager>.Get().Init(tutorialID);
            }

            if (!Singleton<TutorialManager>.Get().IsTutorialFinished(PveConf.endBattleTutorialID))
            {
                m_battleEndTutorial = PveConf.endBattleTutorialID;
            }

            LoadBattleLevel();
        }
    }

    /// <summary>
    /// Status Init lets Update switch to Runing once BattleApp has created its battle.
    /// </summary>
    private void LoadBattleLevel()
    {
        _heros = GetSortedUnits<UnitProp>(_heros);

        m_status = Status.Init;
        BattleApp.Enter();
    }

    /// <summary>
    /// Returns null when there is no bonus, otherwise an empty or filled list. Items of every entry
    /// matching the 1-based wave and the monster index are concatenated, with itemIDs and
    /// itemCounts read index-aligned.
    /// </summary>
    private List<ItemProp> GetMonsterItems(int waveIdx, int monsterIdx)
    {
        if (_bonus != null)
        {
            List<ItemProp> items = new List<ItemProp>();
            for (int i = 0; i < _bonus.monsterBonus.Length; i++)
            {
                if (_bonus.monsterBonus[i].waveIdx == waveIdx && _bonus.monsterBonus[i].monsterIdx == monsterIdx)
                {
                    for (int j = 0; j < _bonus.monsterBonus[i].itemIDs.Length; j++)
                    {
                        items.Add(new ItemProp(_bonus.monsterBonus[i].itemIDs[j], _bonus.monsterBonus[i].itemCounts[j]));
                    }
                }
            }
            return items;
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Builds both teams from the report, then a playback queue sorted by tick, and starts replay
    /// mode. The creation entry has tick -1 so it sorts ahead of entries with non-negative
    /// timestamps. Every skill and effect entry is tagged as wave 1.
    /// </summary>
    internal void StartBattle(BattleReport wrap, bool isReplay)
    {
        ReportInfo = wrap.info;
        Logger.LogMsg("play report, leftWin=" + wrap.info.isLeftWin);

        List<HeroProp> heros = new List<HeroProp>();
        foreach (HeroWrap hero in wrap.info.leftTeam.heros)
        {
            HeroProp prop = new HeroProp();
            prop.ParseWrap(hero);
            heros.Add(prop);
        }

        List<HeroProp> enemies = new List<HeroProp>();
        foreach (HeroWrap hero in wrap.info.rightTeam.heros)
        {
            HeroProp prop = new HeroProp();
            prop.ParseWrap(hero);
            enemies.Add(prop);
        }
        List<PlayBackEntityBase> playbackList = new List<PlayBackEntityBase>();

        //先创建战场 加入skill回放
        PlayBackCreateBattle create = new PlayBackCreateBattle();
        create.Tick = -1;
        create.IsPVP = true;
        create.IsPVPReplay = isReplay;
        create.PVEID = -1;
        create.enemies = enemies;
        create.Heros = heros;
        playbackList.Add(create);

        foreach (BattleReportSkill reportSkill in wrap.reportSkills)
        {
            PlayBackPVPSkill skill = new PlayBackPVPSkill();
            skill.Tick = reportSkill.timestamp;
            skill.UID = reportSkill.uid;
            skill.SkillID = reportSkill.skillID;//服务器存的技能ID为skillconfigID，而非implID， 该uid为skillImpl所属Unit的
            skill.Wave = 1;
            skill.TargetList = reportSkill.targetUIDs;
            playbackList.Add(skill);
            Debug.LogWarning(SkillConfig.dic[skill.SkillID].desc + "  uid:" + reportSkill.uid + " tick:" + reportSkill.timestamp);
        }


        foreach (BattleReportEffect reportEffect in wrap.reportEffect)
        {
            PlayBackSkillEffect effect = new PlayBackSkillEffect();
            effect.Tick = reportEffect.timestamp;
            effect.UID = reportEffect.uid;
            effect.Wave = 1;
            effect.curEP = reportEffect.curEP;
            effect.buffIDs = reportEffect.buffIDs;
            effect.curHP = reportEffect.curHP;
            effect.srcCurEP = reportEffect.srcCurEP;
            effect.srcCurHP = reportEffect.srcCurHP;
            effect.srcSkillImplID = reportEffect.srcSkillImplID;
            effect.srcUID = reportEffect.srcUID;
            effect.effectState = reportEffect.effectState;
            effect.srcBuffID = reportEffect.srcBuffID;
			playbackList.Add(effect);
        }
        playbackList.Sort(PlayBackEntityBase.SortByTick);

        Queue<PlayBackEntityBase> playbackQue = new Queue<PlayBackEntityBase>();
        for (int i = 0; i < playbackList.Count; ++i)
        {
            playbackQue.Enqueue(playbackList[i]);
        }

        App.Playback.InitData(playbackQue);
        App.Playback.Play(PlayBackMgr.Mode.Replay);
    }

	/// <summary>
	/// Each hero and enemy starts at its saved camp HP and EP instead of full values; the scene
	/// name is fixed.
	/// </summary>
	internal void StartBattle(HeroWrap[] myheros, CampTeamWrap wrap)
	{
		List<HeroProp> heros = new List<HeroProp>();
		foreach (HeroWrap hero in myheros)
		{
			Debug.LogWarning("hero:" + hero.uid);
			HeroProp prop = new HeroProp();
			prop.ParseWrap(hero);
			prop.CurEP = prop.CampEP;
			prop.CurHP = prop.CampHP;
			heros.Add(prop);
		}

		List<HeroProp> enemies = new List<HeroProp>();
		foreach (HeroWrap hero in wrap.heros)
		{
			Debug.LogWarning("enemy:" + hero.uid);
			HeroProp prop = new HeroProp();
			prop.ParseWrap(hero);
			prop.CurEP = prop.CampEP;
			prop.CurHP = prop.CampHP;
			enemies.Add(prop);
		}
		_campID = wrap.campID;
		StartBattle(heros, enemies, "bbg_darkforest_bridge", BattleType.CAMP);
	}

	/// <param name="heros"></param>
	/// <param name="enemies"></param>
	/// <param name="scene"></param>
	/// <param name="battleType"></param>
	public void StartBattle(List<HeroProp> heros, List<HeroProp> enemies,string scene,BattleType battleType)
    {
        // Recording marks every battle from this overload as PVP, with the replay flag set only
        // for PVP_REPLAY.
        if (App.Playback.GetMode() == PlayBackMgr.Mode.Record)
        {           
            //先创建战场 加入skill回放
            PlayBackCreateBattle create = new PlayBackCreateBattle();
            create.IsPVP = true;
            create.IsPVPReplay = battleType == BattleType.PVP_REPLAY ? true : false;
            create.PVEID = -1;
            create.enemies = enemies;
            create.Heros = heros;
            App.Playback.Enquene(create);
        }
        m_battleType = battleType;
        // -1 makes PveConf null, so MaxWave is 1 and bonus values are 0; the enemy team lives in
        // wave slot 0 only.
        _pveID = -1;
        _heros = GetSortedUnits<HeroProp>(heros);
        _enemies[0] = GetSortedUnits<HeroProp>(enemies);
        App.UI.Active(FrameID.BATTLE_FRAME);

        LoadBattleLevel();
    }

    /// <summary>
    /// Re-arms the death checks and moves the wave number that AllEnemiesDead uses to pick its
    /// slot.
    /// </summary>
    public void MoveNextWave()
    {
        _waveCleared = false;
        _curWave++;
        BattleApp.aBattle.MoveToNextWave();
      
    }

    /// <summary>
    /// Restores a full 90000 ms so ElapseTime restarts at 0, resumes the timer and skill time, and
    /// re-arms the WaveStart event for 2.5 s into the wave.
    /// </summary>
    public void OnNewWave()
    {
        m_status = Status.Runing;
        BattleFrame frame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        if (frame != null)
        {
            frame.RefreshWaveLab();
        }
        PauseTime = false;
        RemainTime = 90000L;
        BattleApp.aSkillTime.Resume();

        m_bTrriggerWaveStartEvent = false;
        App.Playback.Reset();
        BattleApp.aBattle.NextWave();
    }
    /// <summary>
    /// Battle type, camp ID, status, result and tutorial fields are left untouched here.
    /// </summary>
    public void ResetBattle()
    {
        _pveID = 0;
        _heros.Clear();
        for (int i = 0; i < _enemies.Length; i++)
        {
            _enemies[i].Clear();
        }
        CoinGotten = 0;
        _itemsGotten.Clear();

        RemainTime = 90000L;
        PauseTime = true;
        _curWave = 1;
        _waveCleared = false;
        WinStar = 0;
        _bossProp = null;
    }

    /// <summary>
    /// Exits BattleApp only if a battle exists, drops the refill list and finishes every tutorial
    /// this battle started, including a pending end tutorial.
    /// </summary>
    public void EndBattle()
    {
        if (BattleApp.aBattle != null)
        {
            BattleApp.aBattleApp.Exit();
        }

        m_bTriggerStartEvent = false;
        m_bTrriggerWaveStartEvent = false;
        if (m_helpAddEpDataList != null)
        {
            m_helpAddEpDataList.Clear();
        }
        m_helpAddEpDataList = null;

        foreach (int tutorialID in m_battleTutorialList)
        {
            Singleton<TutorialManager>.Get().ClearTutorialData(tutorialID);
            Singleton<TutorialManager>.Get().FinishTutorial(tutorialID);
        }

        m_battleTutorialList.Clear();

        if (m_battleEndTutorial > 0)
        {
            Singleton<TutorialManager>.Get().FinishTutorial(m_battleEndTutorial);
        }

        m_battleEndTutorial = -1;
    }

    /// <summary>
    /// Returns the count paired with the first bonus ID equal to the award type's integer value, or
    /// 0 without a config or match; bonusIDs and bonusCounts are index-aligned.
    /// </summary>
    int GetBonusValue(PlayerProp.AwardType awardType)
    {

        if (PveConf == null)
        {
            return 0;
        }

        for (int i = 0; i < PveConf.bonusIDs.Length; i++)
        {
            if (PveConf.bonusIDs[i] == (int)awardType)
            {
                return PveConf.bonusCounts[i];
            }
        }

        return 0;
    }

    #region key predeal proc
    /// <summary>
    /// 按照单位的行列类型(前中后）和单位
    /// </summary>
    /// <param name="units"></param>
    /// <returns></returns>
    List<UnitProp> GetSortedUnits<T>(List<T> units) where T : UnitProp
    {
        List<UnitProp> sortedUnits = new List<UnitProp>();

     

        for (int i = 0; i < units.Count; i++)
        {
            int newIndex = 0;
            for (newIndex = 0; newIndex < sortedUnits.Count; newIndex++)
            {
                UnitProp exist = sortedUnits[newIndex];
                UnitProp ins = units[i];
                //越小的越排在前面
				if (ins.RowType < exist.RowType)
				{
                    break;
                }
				if (ins.RowType == exist.RowType && ins.ID < exist.ID)
				{
					break;
				}
            }
           
            // When no break happened, newIndex equals the count and the unit is appended.
            sortedUnits.Insert(newIndex, units[i]);
            
        }

        return sortedUnits;
    }

    /// <summary>
    /// In effect takes the first unit of the last slot; if that slot is empty, _bossProp keeps its
    /// current value.
    /// </summary>
    void StoreBossProp()
    {
        for (int i = 0; i < _enemies.Length; i++)
        {
            if (_enemies[i] != null)
            {
                if(i == _enemies.Length - 1)
                {
                    for(int j = 0; j < _enemies[i].Count; j++)
                    {
                        if(j == 0)
                        {
                            _bossProp = _enemies[i][j];
                        }
                    }
                }
            }
        }
    }
#endregion

    #region PVP
    /// <summary>
    /// Slot 0 is the player's side if its first unit's UID is among the player's own heroes;
    /// otherwise _heros is. Both lookups need the first list non-empty.
    /// </summary>
    public List<UnitProp> GetPlayerHero()
    {
        HeroProp first = App.Prop.GetHeroByUID(_enemies[0][0].UID);

        //是我
        if (first != null)
        {
            return _enemies[0];//_enemies中存储
        }
        //是对方
        return _heros;
    }
    public List<UnitProp> GetEnemyHero()
    {
        HeroProp first = App.Prop.GetHeroByUID(_heros[0].UID);

        //是对方
        if (first == null)
        {
            return _heros;
        }
        //是我
        return _enemies[0];//_enemies中存储
    }
    #endregion

    /// <summary>
    /// One unit's end-of-battle state, filled by SaveBattleUnitProp; OnCampBattleEnd reads only UID
    /// and the two rates.
    /// </summary>
    public class BattleUnitProp
    {
        public bool IsEnemy;
        public long UID;
        public double HPRate;
        public double EPRate;

        public override string ToString()
        {
            return "IsEnemy:" + IsEnemy + " UID:" + UID + " HPRate:" + HPRate + " EPRate:" + EPRate;
        }
    }
}
