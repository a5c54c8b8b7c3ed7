/*
 * Runs one battle: it builds each wave's units from the battle state, counts the living units on
 * each side, and decides when a wave ends, is won or is lost. Init counts the waves that have
 * enemies and calls InitWaveData, which resets camera and scene, sets a resource countdown and
 * creates the left and right units. Fighting begins only when WaveResLoaded has drained that
 * countdown and OneWaveStart sees m_InitWaveEnd. A completed death animation lowers a side count;
 * when a side hits zero, OneWaveEnd is pushed onto the action stack that UpdateEx drains after
 * updating the living units. Skill pauses keep a list of triggering units that stay animated while
 * the rest are paused.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using dalmetor;

class BattleMgr : IUpdate
{
    public tk2dBattleFrame atk2dBattleFrame { get; set; }

    /// <summary>
    /// Units are held both in order and by UID. AddUnit and RemoveUnit keep the two collections in
    /// step. With a duplicate UID the list holds both units, while the dictionary keeps the first.
    /// </summary>
    System.Collections.Generic.List<BevUnit> m_BevUnitList;
    Dictionary<long, BevUnit> m_unitDic;

	public  System.Collections.Generic.List<BevUnit> aBevUnitList { get { return m_BevUnitList; } }

    /// <summary>
    /// Living units per side. GetWaveResCount sets them, CallUnit raises them and
    /// SomeOneUnitDeadAniCompleted lowers them. Zero on either side ends the wave.
    /// </summary>
    int m_LeftCount;
    public int m_RightCount;

	/// <summary>
	/// Number of WaveResLoaded calls still needed before the wave may start.
	/// </summary>
	int m_WaveResCount;
	bool m_InitWaveEnd = false;
	public  bool aInitWaveEnd { get{ return m_InitWaveEnd;} }

    bool m_OneWaveEnd = false;
    public bool aOneWaveEnd { get { return m_OneWaveEnd; } }

    /// <summary>
    /// Units that triggered a skill pause and keep playing while others are paused. A non-empty
    /// list means a skill pause is active.
    /// </summary>
    List<BevUnit> m_PauseTriggerList = new List<BevUnit>();

	/// <summary>
	/// Deferred actions run at the end of UpdateEx, last in first out, after every living unit has
	/// been updated that frame.
	/// </summary>
	Stack<Action> m_ActionList = new Stack<Action>();

	Dictionary<string, object> m_BattleTmpDicData = new Dictionary<string, object> ();


	/// <summary>
	/// Number of waves with at least one enemy. OneWaveEnd compares CurWave against it to detect
	/// the final wave.
	/// </summary>
	int m_WaveCount = 0;

    /// <summary>
    /// Units sent toward the next wave that have not yet arrived. OnMoveToNextWaveUnit counts it
    /// down.
    /// </summary>
    int aMoveToNextWaveUnitCount { get; set; }

	StateBattle m_StateBattle;
	/// <summary>
	/// Looked up from the global state manager on every read. It is null if the registered state is
	/// not a BattleState.
	/// </summary>
	public BattleState aBattleState { get { return (App.State.GetState(StateID.BATTLE_STATE)) as BattleState;}}


    public BattleMgr()
    {
        atk2dBattleFrame = new tk2dBattleFrame();

        m_BevUnitList = new List<BevUnit>(); 
        m_unitDic = new Dictionary<long, BevUnit>();
    }

    public void Init()
    {
        //animation pool
        dalmetor.dalmetorSystem.UseObjPool = true;

		// A null or empty wave list is not counted as a wave.
		foreach (var v in aBattleState.Enemies)
        {
            if (v != null && v.Count > 0)
            {
                m_WaveCount ++;
            }
        }
        InitWaveData();
    }

    public void DeInit()
    {
        // Wave data is torn down before the battle frame itself is destroyed.
        DeInitWaveData();
        atk2dBattleFrame.Destroy();
    }


	void InitWaveData()
	{
		m_InitWaveEnd = false;
		// Time and the battle stay paused until OneWaveStart clears these flags once all wave
		// resources are loaded.
		BattleApp.aPause = true;
		aBattleState.PauseTime = true;

		// init cam
		BattleApp.aScene.LoadBattleMap();
		BattleApp.aScene.ShowBattleMap();
        BattleApp.aCam.ResetCamera();
        BattleApp.aScene.ResetBattleScene();
        
		m_LeftCount = 0;
		m_RightCount = 0;
		
        // GetWaveResCount also fills m_LeftCount and m_RightCount with the living units, so the
        // resets above must come first. The count starts at 1 for every wave: InitLifeBar makes
        // one WaveResLoaded call beyond one per unit resource.
        m_WaveResCount = 1;
        m_WaveResCount += GetWaveResCount();

		// Units are created after counting, so GetUnitInitPos receives each side's full living
		// count.
		InitLeftUnit();
		InitRightUnit();

        // m_InitWaveEnd was just reset, so this call does nothing. The wave actually starts from
        // WaveResLoaded.
        OneWaveStart();

        atk2dBattleFrame.InitLifeBar();
	}


    void DeInitWaveData()
    {
        // Battle-wide managers are emptied first, then the life bars and units. Both unit
        // collections are cleared so the next InitWaveData starts with none.
        BattleApp.aBeHit.Clear();
        BattleApp.aBuff.Clear();
        BattleApp.aBullet.Clear();
        BattleApp.aSkill.Clear();
        BattleApp.aSkillTime.Clear();

        atk2dBattleFrame.DeInit();

        for (int i = 0; i < m_BevUnitList.Count; i++ )
        {
		    m_BevUnitList[i].Destroy();
        }

        m_unitDic.Clear();
        m_BevUnitList.Clear();
    }


	public List<BattleState.BattleUnitProp> SaveBattleUnitProp(bool isLeft)
	{
        var prop = new List<BattleState.BattleUnitProp>();
		// Keeps only units of the requested side, where isLeft selects the left side, and skips
		// called units.
		foreach (var v in m_BevUnitList)
		{
            if (v.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right && isLeft)
            {
                continue;
            }
            else if (v.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left && !isLeft)
            {
                continue;
            }

            //calleder unit don't save
            if (v.aUnitAttribute.aIsCalledUnit)
            {
                continue;
            }

            // In CAMP battles, HpAndEpRes is called on a living unit before its rates are read, so
            // the saved rates come after that call.
            if (aBattleState.BattleType == BattleType.CAMP && !v.GetDeadState())
            {
                v.HpAndEpRes();
            }

            var unitProp = new BattleState.BattleUnitProp();
            unitProp.UID = v.aUnitAttribute.aUnitProp.UID;
            unitProp.IsEnemy = v.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right;
            // EP is saved relative to the max EP of the first BattleInitConfig entry, which all
            // units share, while HP is relative to each unit's own max HP.
            unitProp.EPRate = v.aUnitAttribute.aUnitProp.CurEP / BattleInitConfig.arr[0].maxEP;
            unitProp.HPRate = v.aUnitAttribute.aUnitProp.CurHP / v.aUnitAttribute.aMaxHp;

            prop.Add(unitProp);
        }
        return prop;
	}


	void InitLeftUnit()
	{
        // On a big map, only the first hero created gets the move callback that starts camera
        // following.
        bool cameraMoveSetted = false;
        for (int i = 0; i < aBattleState.Heros.Count; i++)
        {
            var v = aBattleState.Heros[i];
            // A hero whose figure has no config logs an error and stops the whole left side, so
            // later heroes are not created.
            if (!FigureUnitConfig.dic.ContainsKey(v.FigureID))
            {
                Logger.LogError("FigureID:" + v.FigureID);
                Logger.LogError("HeroProp conf id:" + (v as HeroProp).Conf.id);
                return;
            }

            //--a boss monster host a hero which is dead.
            if (v.CurHP <= 0)
            {
                // A hero with no HP is marked dead and skipped. GetWaveResCount has already left
                // it out of m_LeftCount.
                v.Dead = true;
                continue;
            }

            // init skill state
            if (ExceptionUI.openFire)
            {
                // When ExceptionUI.openFire is set, every skill of the figure is added with value
                // 1, unless the hero already has it.
                var skillIds = FigureUnitConfig.dic[v.FigureID].skillIds;
                foreach (var id in skillIds)
                {
                    var hero = v as HeroProp;
                    if (!hero.SkillDic.ContainsKey(id))
                    {
                        hero.SkillDic.Add(id, 1);
                    }
                }
            }

            var unit = CreateUnit(v, v.FigureID, UnitLeftOrRight.Left);
            // The index is the hero's place in Heros, dead heroes included, so a skipped hero
            // leaves its slot empty rather than shifting the others.
            unit.aPostion = GetUnitInitPos(i, UnitLeftOrRight.Left, FigureUnitConfig.dic[v.FigureID], m_LeftCount);
            unit.aLocalScale = unit.BattleUnitScale;
            unit.SetUnitOrientation(UnitLeftOrRight.Left);

            AddUnit(unit);
            unit.Init();

            if (!cameraMoveSetted && BattleApp.aScene.CheckIsBigMap())
            {
                unit.aUnitMove.RegisterMoveCallback(MonitorUnitEnterBattle);
                cameraMoveSetted = true;
            }
        }
	}


	void InitRightUnit()
	{
        // Enemies is indexed by CurWave - 1, so CurWave counts from 1.
        for (int i = 0; i < aBattleState.Enemies[aBattleState.CurWave - 1].Count; i++)
		{
            var v = aBattleState.Enemies[aBattleState.CurWave - 1][i];
            if (!FigureUnitConfig.dic.ContainsKey(v.FigureID))
            {
                Logger.LogError("FigureID:" + v.FigureID + "  pveId:" + aBattleState.PveID);
                Logger.LogError("MonsterProp conf id:" + (v as MonsterProp).Conf.id);
                return;
            }

            //a boss's figure unit could dead.
            if (v.CurHP <= 0)
            {
                v.Dead = true;
                continue;
            }

            var unit = this.CreateUnit(v, v.FigureID, UnitLeftOrRight.Right);
            unit.aPostion = GetUnitInitPos(i, UnitLeftOrRight.Right, FigureUnitConfig.dic[v.FigureID], m_RightCount);
            unit.aLocalScale = unit.BattleUnitScale;
            unit.SetUnitOrientation(UnitLeftOrRight.Right);

            // The boss is found by reference comparison with BossProp.
            if (v == aBattleState.BossProp)
            {
                unit.aUnitAttribute.aIsBoss = true;
            }

            AddUnit(unit);
			unit.Init();

            if (BattleApp.aScene.CheckIsBigMap())
            {
                // On a big map, enemies start stopped. CamFollowUnitMove later releases them with
                // UnStop and EnterBattle.
                unit.aUnitMove.Stop ();
            }

		}
	}


    public BevUnit CreateUnit(UnitProp unitProp, int figureId, UnitLeftOrRight lor)
	{
        // resType 0 uses the TK2D library; any other value uses SmoothMove2D.
        LibraryType libType = FigureUnitConfig.dic[figureId].resType == 0 ? 
            LibraryType.TK2D : LibraryType.SmoothMove2D;
        BevUnit unit = dalmetorFactory.Get().CreateAnimator<BevUnit>(unitProp.Name, LayerMgr.TK_UNIT, libType);
        unit.PreInit(FigureUnitConfig.dic[figureId], unitProp, lor);
        // The unit type follows the prop's runtime class. HeroProp gives Hero, MonsterProp gives
        // Monster, and any other class gives Call.
        if (unitProp is HeroProp)
        {
            unit.aUnitAttribute.aUnitType = UnitType.Hero;
        }
        else if (unitProp is MonsterProp)
        {
            unit.aUnitAttribute.aUnitType = UnitType.Monster;
        }
        else
        {
            unit.aUnitAttribute.aUnitType = UnitType.Call;
        }

        unit.aUnitAttribute.aLifeState = UnitLifeState.Living;
        return unit;
	}

    
    public void CallUnit(UnitProp unitProp, int figureId, UnitLeftOrRight lor, UnityEngine.Vector3 pos, long uid)
    {
        var newCallUnitProp = new CallUnitProp(uid, figureId, unitProp);

        // The new prop is appended to its side's list in the battle state and that side's living
        // count is raised. The called unit must therefore die before its side can reach zero.
        if (lor == UnitLeftOrRight.Left)
        {
            this.aBattleState.Heros.Add(newCallUnitProp);
            m_LeftCount++;
        }
        else
        {
            this.aBattleState.Enemies[this.aBattleState.CurWave - 1].Add(newCallUnitProp);
            m_RightCount++;
        }

        BevUnit unit = this.CreateUnit(newCallUnitProp, figureId
            , lor);
        unit.name = "callUnit_" + unit.aFigureUnitCnf.id;

        //创建再血条
        atk2dBattleFrame.CreateLifeBar(unit);

        // Unlike the units placed by GetUnitInitPos, whose z equals y, a called unit gets a z one
        // below its y.
        unit.aPostion = new UnityEngine.Vector3(pos.x, pos.y, pos.y - 1);
        unit.aLocalScale = unit.BattleUnitScale;
        unit.SetUnitOrientation(lor);

        this.AddUnit(unit);
        unit.Init();
        // Set after Init. SaveBattleUnitProp skips such units and MoveToNextWave kills them.
        unit.aUnitAttribute.aIsCalledUnit = true;
        // The prop starts at its max HP and is marked alive.
        newCallUnitProp.CurHP = newCallUnitProp.GetProp(UnitProp.PropDef.HP_MAX);
        newCallUnitProp.Dead = false;
    }


	int GetWaveResCount()
	{
		int count = 0;

        for (int i = 0; i < aBattleState.Enemies[aBattleState.CurWave - 1].Count; i++)
        {
            var v = aBattleState.Enemies[aBattleState.CurWave - 1][i];
            // Dead units count neither as living nor as resources.
            if (v.CurHP <= 0) continue;

            m_RightCount++;
            // A figure with an empty unitCollectionName raises the side count but not the returned
            // count. For example, three living enemies (one with an empty name) plus two living
            // heroes give m_RightCount 3, m_LeftCount 2 and a return value of 4.
            if (FigureUnitConfig.dic[v.FigureID].unitCollectionName == string.Empty)
            {
                continue;
            }
            count++;
        }

        for (int i = 0; i < aBattleState.Heros.Count; i++)
		{
            var v = aBattleState.Heros[i];
            if (v.CurHP <= 0) continue;

            m_LeftCount++;
            if (FigureUnitConfig.dic[v.FigureID].unitCollectionName == string.Empty)
            {
                continue;
            }
            count++;
        }
        return count;
	}


    UnityEngine.Vector3 GetUnitInitPos(int idx, UnitLeftOrRight lor, FigureUnitConfig figureConf, int totalCount)
    {
        // A figure with its own configured position uses it as given, with z equal to y, and
        // ignores side and index.
        if (figureConf.unitInitPos.Length > 0)
        {
            UnityEngine.Vector3 initPos = (UnityEngine.Vector3)MathUtil.GetVec2(figureConf.unitInitPos);
            initPos.z = initPos.y;
            return initPos;
        }

        if (ExceptionUI.reflectLor)
        {
            // ExceptionUI.reflectLor swaps the side used for placement.
            lor = lor == UnitLeftOrRight.Left ? UnitLeftOrRight.Right : UnitLeftOrRight.Left;
        }

        int cameraWidthX = 0, initOffsetX = 0;
        // A non-big map uses the 1136 scene width and adds 180 to the offset. A big map uses the
        // 1400 width with no extra offset.
        if (!BattleApp.aScene.CheckIsBigMap())
        {
            cameraWidthX = BattleSysConf.SceneWidth1136;
            initOffsetX = 180;
        }
        else
        {
            cameraWidthX = BattleSysConf.SceneWidth1400;
        }

        float edgeX = (lor == UnitLeftOrRight.Left) ? 0 : cameraWidthX;

        float orient = (lor == UnitLeftOrRight.Left) ? -1 : 1;
        // Left units are placed left of 0 and right units beyond the scene width. For example,
        // with offsetX 100 on a non-big map, a left unit gets -(100+180) = -280 and a right unit
        // gets 280 + SceneWidth1136.
        float initX = (BattleInitConfig.dic[0].offsetX[idx] + initOffsetX) * orient + edgeX;
		float centerY =  ( BattleSysConf.BattleBottomBoard + BattleSysConf.BattleTopBoard) / 2f;
        float initY = BattleInitConfig.dic[0].offsetY[idx] + 320f + BattleApp.aScene.aSceneConf.battleCenterOffset;


		// A side with a single unit is placed at the vertical middle of the battle area, between
		// the top and bottom boards.
		if (totalCount == 1)
		{
            initY = centerY;
		}

        // z is set equal to y.
        return new UnityEngine.Vector3(initX, initY, initY);
    }


    void SwitchStateBattle(StateBattle state)
    {
        if (state == StateBattle.Fighting)
        {
        }
        else if (state == StateBattle.Win)
        {
        }
        else if (state == StateBattle.OneWaveWin)
        {
        }
        else if (state == StateBattle.MoveToNextWave)
        {
        }
        else if (state == StateBattle.Loss)
        {
        }

        // Only the stored state has any effect. OneWaveEnd checks it so it acts once per wave.
        m_StateBattle = state;
    }

	public void UpdateEx()
	{
        foreach (var v in m_BevUnitList)
        {
            //死亡的unit不进行update
            if (v.aUnitAttribute.aLifeState == UnitLifeState.Living)
            {
                v.UpdateEx();
            }
        }

		// Every queued action runs, newest first; one queued by an action runs too.
		while (m_ActionList.Count > 0)
		{
			Action action = m_ActionList.Pop ();
			action.Invoke ();
		}
        // The battle frame is updated after the queued actions have run.
        atk2dBattleFrame.UpdateEx();
	}

	void OneWaveStart()
	{
		// Does nothing until all wave resources have reported in. WaveResLoaded calls it again
		// after each report, and the call that sets m_InitWaveEnd unpauses the battle and sends
		// every unit into battle.
		if (m_InitWaveEnd)
		{
			aBattleState.PauseTime = false;
			BattleApp.aPause = false;
			foreach (var v in m_BevUnitList)
			{
				v.aUnitBrain.EnterBattle();
			}

			SwitchStateBattle(StateBattle.Fighting);
		}
	}


    void OneWaveEnd()
    {
        Logger.LogMsg ("---------------OneWaveEnd");
        // Acts only while fighting, so a second OneWaveEnd queued in the same wave returns early
        // once the state has changed.
        if (m_StateBattle != StateBattle.Fighting)
        {
            return;
        }
        SwitchStateBattle(StateBattle.OneWaveWin);

        BattleApp.aBeHit.Clear();
        
        BattleApp.aBuff.ClearAtOneWaveEnd();
        BattleApp.aBullet.ClearAtOneWaveEnd();

        atk2dBattleFrame.DestroyLifeBar();

        foreach (var v in m_BevUnitList)
        {
            v.OnWaveEnd();
        }

        m_OneWaveEnd = true;

        // A win needs the last counted wave and no enemies left. For example, with 3 waves,
        // CurWave 2 and 0 enemies, the state stays OneWaveWin and waits for MoveToNextWave.
        if (aBattleState.CurWave >= m_WaveCount && m_RightCount == 0)
        {
            Win();
            SwitchStateBattle(StateBattle.Win);
        }

        // Enemies remaining with no left units is a loss.
        if (m_RightCount > 0 && m_LeftCount == 0)
        {
            SwitchStateBattle(StateBattle.Loss);
        }
    }


    public void MoveToNextWave()
    {
        SwitchStateBattle(StateBattle.MoveToNextWave);
        foreach (var unit in m_BevUnitList)
        {
            // Only living units of type Hero or Call take part; enemies are skipped.
            if (unit.aUnitAttribute.aUnitType != UnitType.Hero
                && unit.aUnitAttribute.aUnitType != UnitType.Call)
            {
                continue;
            }
            if (unit.aUnitAttribute.aLifeState != UnitLifeState.Living)
            {
                continue;
            }
            if (unit.aUnitAttribute.aIsCalledUnit)
            {
                // Called units are killed instead of moving on.
                unit.aUnitBrain.KillSelf();
                continue;
            }

            unit.aUnitBrain.MoveToNextWave();
            aMoveToNextWaveUnitCount++;

            // 瞬移地图，当移动的对象还未达到切换场景时，处理切换的监听
            if(BattleApp.aScene.CheckIsBigMap())
            {
                unit.aUnitMove.RegisterMoveCallback(MonitorUnitMoveToNextWave);
            }  
        }

        // With no unit moving, OnMoveToNextWaveUnit never reaches zero, so only PauseTime is
        // cleared here.
        if (aMoveToNextWaveUnitCount == 0)
        {
            aBattleState.PauseTime = false;
        }
    }


    public void NextWave()
    {
        DeInitWaveData();
        InitWaveData();
        // Cleared only after the new wave is built, so aOneWaveEnd stays true while rebuilding.
        m_OneWaveEnd = false;
    }


    public void SomeOneUnitDead(BevUnit unit)
    {
        BattleApp.aBuff.SomeOneUnitDead(unit);
        BattleApp.aBullet.SomeOneUnitDead(unit);
    }


    public void SomeOneUnitDeadAniCompleted(BevUnit unit)
    {
		unit.aUnitAttribute.aLifeState = UnitLifeState.Dead;
        // A dead unit can no longer call units.
        if (unit.aUnitAttribute.aCanCallUnit)
        {
            unit.aUnitAttribute.aCanCallUnit = false;
        }

		unit.aUnitAttribute.aUnitProp.Dead = true;

        // Any side other than Left lowers the right count.
        if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
        {
            m_LeftCount--;
        }
        else
        {
            m_RightCount--;
        }

        Logger.LogMsg ("aLeftCount:" + m_LeftCount + "  aRightCount:" + m_RightCount);

        // When a side is empty, every still-living unit loops its idle animation, and OneWaveEnd
        // runs when UpdateEx next drains the action stack.
        if (m_LeftCount == 0 || m_RightCount == 0)
        {
            foreach (var v in m_BevUnitList)
            {
                if (v.aUnitAttribute.aLifeState != UnitLifeState.Living)
                {
                    continue;
                }
                v.Play ("idle", dalmetorAnimator.WrapMode.Loop);
            }

            AddAction(OneWaveEnd);
        }
    }


    public void OnMoveToNextWaveUnit()
    {
		// The last arrival starts the new wave through the battle state.
		aMoveToNextWaveUnitCount--; 
        if (0 == aMoveToNextWaveUnitCount)
        {
			aBattleState.OnNewWave ();
        }   
    }


    public void Win()
    {
        Logger.LogMsg ("---------------Win");
        // Queued rather than called, so BattleApp.Pause runs at the next stack drain, after every
        // unit has received Win.
        AddAction(BattleApp.Pause);
        foreach (var v in m_BevUnitList)
        {
            v.aUnitBrain.Win();
        }
    }


    public void WaveResLoaded()
    {
        // Calls made after the wave has started are ignored.
        if (m_InitWaveEnd)
        {
            return;
        }

		m_WaveResCount --;
		// For example, one enemy and two heroes with collections set the count to 4. The fourth
		// call sets m_InitWaveEnd and fades the scene in, then OneWaveStart starts the fight.
		if (m_WaveResCount <= 0)
		{
			m_InitWaveEnd = true ;
			ExceptionUI.StoreBattleTexture();
			BattleApp.aScene.aFadeInScene = true;
		}
        OneWaveStart();
    }


    public void TriggerActiveSkill(UnitProp prop, float? randomValue)
    {
        foreach (var unit in m_BevUnitList)
        {
            // Every unit sharing this prop by reference is triggered, not just the first.
            if (unit.aUnitAttribute.aUnitProp == prop)
            {
                unit.TriggerAcitveSkill(randomValue);
            }
        }
    }



    public bool CheckCanTriggerActiveSkill(UnitProp prop)
    {
        foreach (var unit in m_BevUnitList)
        {
            if (unit.aUnitAttribute.aUnitProp == prop)
            {
                // A unit of figure 1017 that is playing skill 10174 cannot trigger.
                if (unit.aFigureUnitCnf.id == 1017
                    && unit.aPlayingSkill != null
                    && unit.aPlayingSkill.aSkillConf.id == 10174)
                {
                    return false;
                }

                // A unit whose x is below float.Epsilon or past the scene width cannot trigger.
                if (unit.aPostion.x < float.Epsilon || unit.aPostion.x > BattleApp.aScene.GetSceneWidth())
                {
                    return false;
                }

                return unit.CheckActiveSkillTrigger();
            }
        }
        // The first matching unit decides; with no match the answer is false.
        return false;
    }


    public void Pause()
    {
        BattleApp.Pause();
        foreach (var i in m_BevUnitList)
        {
            i.Pause();
        }
    }


	public void Resume()
	{
        // During a skill pause, only the triggering units resume and the battle stays paused;
        // otherwise everything resumes. In both cases, units whose buffs block animation stay
        // paused.
        if (m_PauseTriggerList.Count != 0)
        {
            foreach (var i in m_PauseTriggerList)
            {
                if (UnitBrainAssist.CheckBuffCanPlayAni(i, null))
                {
                    i.Resume();
                }
            }
        }
        else
        {
            BattleApp.Resume();
            foreach (var i in m_BevUnitList)
            {
                if (UnitBrainAssist.CheckBuffCanPlayAni(i, null))
                {
                    i.Resume();
                }
            }
        }
	}


    public void Pause(BevUnit unitFigure)
    {
        // The triggering unit is resumed first so it keeps animating while the others pause.
        unitFigure.Resume();

        // Only the first trigger shows the skill mask and pauses the battle. Later triggers just
        // join the list.
        if (m_PauseTriggerList.Count == 0)
        {
            BattleFrame battle = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            battle.ShowSkillMask(true);

            BattleApp.Pause();
        }

        m_PauseTriggerList.Add(unitFigure);

        foreach (var i in m_BevUnitList)
        {
            if (m_PauseTriggerList.Contains(i))
            {
                continue;
            }

            i.Pause();
        }

    }

    

    public void Resume(BevUnit unitFigure)
    {
        m_PauseTriggerList.Remove(unitFigure);
        // If other triggers remain, this unit is paused again when its buffs allow animation, and
        // the battle stays paused.
        if (m_PauseTriggerList.Count != 0)
        {
            if (UnitBrainAssist.CheckBuffCanPlayAni(unitFigure, null))
            {
                unitFigure.Pause();
            }
            return;
        }

        // When the last trigger ends, units resume, the mask is hidden and the battle resumes.
        foreach (var i in m_BevUnitList)
        {
            if (UnitBrainAssist.CheckBuffCanPlayAni(i, null))
            {
                i.Resume();
            }
        }

		BattleFrame battle = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
		battle.ShowSkillMask (false);

        BattleApp.Resume();
    }


    public void AddUnit(BevUnit unit)
    {
        m_BevUnitList.Add(unit);
        if (!m_unitDic.ContainsKey(unit.UID))
        {
            m_unitDic.Add(unit.UID, unit);
        }
    }


    public void RemoveUnit(BevUnit unit)
    {
        m_BevUnitList.Remove(unit);
        if (m_unitDic.ContainsKey(unit.UID))
        {
            m_unitDic.Remove(unit.UID);
        }
    }


    public void AddAction(Action action)
    {
        m_ActionList.Push (action);
    }


    public BevUnit GetOneHero()
    {
        if (m_BevUnitList == null)
        {
            return null;
        }

        foreach (var v in m_BevUnitList)
        {
            // Returns the first Hero-type unit in list order.
            if (v.aUnitAttribute.aUnitType == UnitType.Hero)
            {
                return v;
            }
        }

        return null;
    }


    public BevUnit GetBevUnitByUID(long uid)
    {
        if (m_unitDic == null)
        {
            return null;
        }
        if (m_unitDic.ContainsKey(uid))
        {
            return m_unitDic[uid];
        }

        return null;
    }


    public BevUnit GetBevUnitByHeroID(int heroID)
    {
        foreach (BevUnit v in m_BevUnitList)
        {
            if (v.aUnitAttribute.aUnitType == UnitType.Hero)
            {
                if (v.aUnitAttribute.aUnitProp.ID == heroID)
                {
                    return v;
                }
            }
        }
        return null;
    }

    public bool BattleTmpDataContains(string key)
    {
        return m_BattleTmpDicData.ContainsKey(key);
    }


    public object GetBattleTmpData(string key)
    {
        if (m_BattleTmpDicData.ContainsKey(key))
        {
            return m_BattleTmpDicData[key];
        }
        // A missing key logs an error and returns String.Empty rather than null.
        Logger.LogError("the m_BattleTmpDicData not contain the key:" + key);
        return String.Empty;
    }


    public void AddBattleTmpData(string key, object value)
    {
        // An existing key is overwritten.
        if (m_BattleTmpDicData.ContainsKey(key))
        {
            m_BattleTmpDicData[key] = value;
        }
        else
        {
            m_BattleTmpDicData.Add(key, value);
        }
    }

    //声明unit进入战斗区域后将会，camera和地图移动
    public void MonitorUnitEnterBattle(BevUnit unit)
    {
        // Once the watched hero reaches moveCamPos, camera following starts and the callback is
        // removed so this fires once.
        if (unit.aX >= BattleInitConfig.dic[0].moveCamPos)
        {
            BattleApp.aCam.aCamFollowUnitMove = true;
            unit.aUnitMove.UnRegisterMoveCallback();
        }
    }


    //监听瞬移地图，当切换场景
    public void MonitorUnitMoveToNextWave(BevUnit unit)
    {
        // The first moving unit past fadeOutPos preloads data for the current CurWave and starts
        // the fade out. All move callbacks are then removed so this runs once.
        if (unit.aX >= BattleInitConfig.dic[0].fadeOutPos)
        {
            if (aBattleState.BattleType == BattleType.CAMP)
            {
                PreLoaderMgr.LoadEnemyUnit(aBattleState.PveID, aBattleState.CurWave, null);
            }

            var unitPropList = new List<UnitProp>();
            unitPropList.AddRange(aBattleState.Heros);
            unitPropList.AddRange(aBattleState.Enemies[aBattleState.CurWave - 1]);
            PreLoaderMgr.LoadEffect(unitPropList, 0.01f, 100);

            BattleApp.aScene.aFadeOutScene = true;

            //取消回调监听
            foreach(var u in this.m_BevUnitList)
            {
                u.aUnitMove.UnRegisterMoveCallback();
            }
        }
    }

    public bool IsRePlay()
    {
        // True for both PVP and PVP replay battles.
        return aBattleState.BattleType == BattleType.PVP_REPLAY ||
	            aBattleState.BattleType == BattleType.PVP;
    }

}
