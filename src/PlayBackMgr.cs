/*
 * Records battle playback entries into a queue and replays them later by playing each entry once
 * its time and wave have come. In Record mode, Enquene appends each entry to both queues and
 * UpdateEx only advances the clock. In Replay mode, UpdateEx looks at the head of the queue each
 * frame and plays every due entry in order, stopping at the first entry that must wait. Each entry
 * that is played, or dropped for belonging to a past wave, moves to the last-replay queue, which
 * GetLastReplayData returns. The expected call order is InitData (for a replay), then Play(mode),
 * then UpdateEx every frame; Play(entity) routes each entry to the battle state, the skill manager
 * or a unit's brain.
 */
using System.Collections.Generic;
using UnityEngine;

class PlayBackMgr : IUpdate
{
    public enum Mode
    {
        None,
        Record,
        Replay
            ,
    }

    /// <summary>
    /// Defaults to None, so Enquene records nothing until Play(Mode.Record) has run.
    /// </summary>
    Mode m_mode;
    /// <summary>
    /// Entries still waiting to be played; replaced by InitData, or by a new empty queue when
    /// recording starts.
    /// </summary>
    Queue<PlayBackEntityBase> m_entityQuene = new Queue<PlayBackEntityBase>();
    /// <summary>
    /// While recording it receives every entry added; while replaying it receives each entry once
    /// that entry is played or dropped.
    /// </summary>
    Queue<PlayBackEntityBase> m_lastReplayQuene = new Queue<PlayBackEntityBase>();
    /// <summary>
    /// Set by Play and Reset and cleared by Stop and DeInit; while it is false, UpdateEx neither
    /// advances the clock nor plays anything.
    /// </summary>
    bool m_bStart = false;
    /// <summary>
    /// Seconds since Play(mode), summed from frame delta times; non-unit entries are timed against
    /// it.
    /// </summary>
    float m_elapseTime;
    /// <summary>
    /// Set once a battle-creation entry has run; after that, UpdateEx stops doing anything whenever
    /// no battle exists.
    /// </summary>
    bool m_created = false;

    public PlayBackMgr()
    {

    }

    /// <summary>
    /// The given queue object itself is stored rather than copied, so replaying dequeues from the
    /// caller's queue.
    /// </summary>
    public void InitData(Queue<PlayBackEntityBase> datas)
    {
        m_entityQuene = datas;
        m_lastReplayQuene = new Queue<PlayBackEntityBase>();
        m_created = false;
    }

    /// <summary>
    /// Restarts the clock at zero; only recording starts with fresh empty queues, while replay
    /// keeps the queue given to InitData.
    /// </summary>
    public void Play(Mode mode)
    {
        m_bStart = true;
        m_mode = mode;
        m_elapseTime = 0f;
        if (mode == Mode.Record)
        {
            m_entityQuene = new Queue<PlayBackEntityBase>();
            m_lastReplayQuene = new Queue<PlayBackEntityBase>();
        }
    }

    public Mode GetMode()
    {
        return m_mode;
    }

    /// <summary>
    /// The same entity object goes into both queues; calls made in any mode other than Record are
    /// ignored.
    /// </summary>
    public void Enquene(PlayBackEntityBase entity)
    {
        if (m_mode == Mode.Record)
        {
            m_lastReplayQuene.Enqueue(entity);
            m_entityQuene.Enqueue(entity);
        }
    }

    /// <summary>
    /// Runs once per frame. It waits while a battle is still setting up its wave, and it returns
    /// early before playing anything when in Record mode.
    /// </summary>
    public void UpdateEx()
    {
        if (BattleApp.aBattle == null && m_created)
        {
            return;
        }
        if (BattleApp.aBattle != null && !BattleApp.aBattle.aInitWaveEnd)
        {
            return;
        }
        if (!m_bStart)
        {
            return;
        }

        // The clock advances in Record mode as well, because the Record check comes after this
        // line; GetElapseTime therefore reports recording time.
        m_elapseTime += UnityEngine.Time.deltaTime;
        // The battle state's clock, active or not: a replay started outside a battle plays its
        // battle-creation entry, which activates the battle state.
        BattleState state = App.State.GetState(StateID.BATTLE_STATE) as BattleState;
        float battleTime = state.ElapseTime;

        if (m_mode == Mode.Record)
        {
            return;
        }

        if (m_entityQuene.Count == 0)
        {
            return;
        }

        // Several due entries can play in one frame, but entries always play in queue order.
        while (m_entityQuene.Count > 0)
        {
            PlayBackEntityBase entity = m_entityQuene.Peek();
            //delay = false 表示没有延时 正常执行
            bool delay = true;
            if (entity is PlayBackUnitBase)
            {
                // A unit entry is due only when the battle clock is not paused, battle time has
                // reached its Tick, and the battle is on the entry's wave; for example, a wave-2
                // entry while the battle is on wave 1 stays delayed.
                if (!state.PauseTime && battleTime >= entity.Tick && state.CurWave == (entity as PlayBackUnitBase).Wave)
                {
                    delay = false;
                }

                // Entries from a wave the battle has already passed are moved to the last-replay
                // queue without playing; for example, on wave 3 a wave-2 entry is dropped.
                if (state.CurWave > (entity as PlayBackUnitBase).Wave)
                {
                    m_entityQuene.Dequeue();
                    m_lastReplayQuene.Enqueue(entity);
                    continue;
                }
            }
            else
            {
                // Non-unit entities, such as battle creation, use this manager's own clock; Tick
                // is in milliseconds, so 1500 plays after 1.5 s. The next wave also waits for
                // the current one to be cleared.
                if (m_elapseTime > entity.Tick / 1000f && (!(entity is PlayBackNextWave) || state.WaveCleared))
                {
                    delay = false;
                }
            }


            // Stopping at the first entry that is not due keeps the order, even if a later entry
            // would already be due.
            if (delay)
            {
                break;
            }

            Play(entity);
            m_entityQuene.Dequeue();
            m_lastReplayQuene.Enqueue(entity);

        }
    }

    /// <summary>
    /// Only restarts the update; mode, clock and queues keep their values, so playback resumes
    /// where Stop left it.
    /// </summary>
    public void Reset()
    {
        m_bStart = true;
    }

    public void Stop()
    {
        m_bStart = false;
    }

    public float GetElapseTime()
    {
        return m_elapseTime;
    }

    /// <summary>
    /// The last-replay queue is not cleared, so GetLastReplayData still returns what was recorded
    /// or played.
    /// </summary>
    public void DeInit()
    {
        m_bStart = false;
        m_mode = Mode.None;
        m_entityQuene.Clear();
    }

    /// <summary>
    /// The type checks run in order and only the first matching branch runs.
    /// </summary>
    private void Play(PlayBackEntityBase entity)
    {
        if (entity is PlayBackCreateBattle)
        {
            PlayBackCreateBattle battle = entity as PlayBackCreateBattle;

            List<HeroProp> myProps = new List<HeroProp>();
            foreach (var item in battle.Heros)
            {
                myProps.Add(item.Clone() as HeroProp);
            }
            BattleState bState = null;
            // If another state is active, the battle state is activated first; otherwise the
            // active battle state is reused.
            if (!(App.State.ActivedState is BattleState))
            {
                bState = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
            }
            else
            {
                bState = App.State.ActivedState as BattleState;
            }

            // A PVP battle uses a fixed background name and takes its type from IsPVPReplay; a PVE
            // battle starts from PVEID.
            if (battle.IsPVP)
            {
                List<HeroProp> enemyProps = new List<HeroProp>();
                foreach (var item in battle.enemies)
                {
                    enemyProps.Add(item.Clone() as HeroProp);
                }
                bState.StartBattle(myProps, enemyProps, "bbg_darkforest_bridge",
                    battle.IsPVPReplay ? BattleType.PVP_REPLAY : BattleType.PVP
                    );

                m_created = true;
            }
            else
            {
                bState.StartBattle(battle.PVEID, myProps);
                m_created = true;
            }
        }
        else if (entity is PlayBackNextWave)
        {
            // If no battle state is active, the entry does nothing but is still dequeued by
            // UpdateEx.
            BattleState curState = App.State.ActivedState as BattleState;
            if (curState != null)
            {
                curState.MoveNextWave();
            }
        }
        else if (entity is PlayBackPVESkill)
        {
            // The entry is skipped if its unit cannot be found or its skill ID has no SkillConfig
            // entry.
            PlayBackPVESkill pbSkill = entity as PlayBackPVESkill;
            BevUnit bevUnit = BattleApp.aBattle.GetBevUnitByUID(pbSkill.UID);
            SkillConfig skillConf = SkillConfig.dic.ContainsKey(pbSkill.SkillID) ? SkillConfig.dic[pbSkill.SkillID] : null;
            if (bevUnit != null && skillConf != null)
            {
                UnitSkill skill = bevUnit.GetSkill(pbSkill.SkillID);
                // The recorded random value is applied so the skill rolls the same result as in
                // the recording; the skill manager casts it where the battle did.
                skill.InitRandomValue(pbSkill.RandomValue);
                BattleApp.aSkill.AddReplaySkill(skill);
            }
        }
        else if (entity is PlayBackPVPSkill)
        {
            // A PVP skill entry plays its animation at once, using the recorded targets and impl
            // IDs, instead of waiting in the skill manager.
            PlayBackPVPSkill pbSkill = entity as PlayBackPVPSkill;
            BevUnit bevUnit = BattleApp.aBattle.GetBevUnitByUID(pbSkill.UID);
            SkillConfig skillConf = SkillConfig.dic.ContainsKey(pbSkill.SkillID) ? SkillConfig.dic[pbSkill.SkillID] : null;
            if (bevUnit != null && skillConf != null)
            {
                UnitSkill skill = bevUnit.GetSkill(pbSkill.SkillID);
                skill.TriggerSkillAni(pbSkill.TargetList, pbSkill.ImplIDs);
            }
        }
        else if (entity is PlayBackSkillEffect)
        {
            // The effect is applied through the target unit, or through the source unit when the
            // target cannot be found.
            PlayBackSkillEffect pbEffect = entity as PlayBackSkillEffect;
            BevUnit bevUnit = BattleApp.aBattle.GetBevUnitByUID(pbEffect.UID);
            if (bevUnit)
            {
                bevUnit.aUnitBrain.ReplayBeHurted(pbEffect);
            }
            else
            {
                bevUnit = BattleApp.aBattle.GetBevUnitByUID(pbEffect.srcUID);
                if (bevUnit)
                {
                    bevUnit.aUnitBrain.ReplayBeHurted(pbEffect);
                }
            }
        }
        else if (entity is PlayBackMove)
        {
            PlayBackMove pbMove = entity as PlayBackMove;
            BevUnit bevUnit = BattleApp.aBattle.GetBevUnitByUID(pbMove.UID);
            // The target may be absent from the battle; the lookup result is passed to Move as it
            // is.
            BevUnit targetUnit = BattleApp.aBattle.GetBevUnitByUID(pbMove.TargetUID);
            if (bevUnit != null)
            {
                bevUnit.aUnitBrain.Move(targetUnit);
            }
        }
    }

    /// <summary>
    /// Returns the live queue, not a copy, so later recording or replay keeps changing what the
    /// caller holds.
    /// </summary>
    public Queue<PlayBackEntityBase> GetLastReplayData()
    {
        return m_lastReplayQuene;
    }

    /// <summary>
    /// Logs at error level only for battle-creation, next-wave, move and PVE skill entries; entries
    /// of any other type log nothing.
    /// </summary>
    public void DebugEntity(PlayBackEntityBase entity)
    {
        if (entity is PlayBackCreateBattle)
        {
            Debug.LogError("Tick:" + entity.Tick + entity.ToString());
        }

        if (entity is PlayBackNextWave)
        {
            Debug.LogError("Tick:" + entity.Tick + entity.ToString());
        }

        if (entity is PlayBackMove)
        {
            PlayBackMove PlayBackMove = entity as PlayBackMove;
            Debug.LogError("Tick:" + entity.Tick + "  TargetUID:" + PlayBackMove.TargetUID + entity.ToString());
        }
        else if (entity is PlayBackPVESkill)
        {
            PlayBackPVESkill pbSkill = entity as PlayBackPVESkill;
            Debug.LogError("Tick:" + pbSkill.Tick + " UID:" + pbSkill.UID + " Wave:" + pbSkill.Wave
                                                   + " skillID:" + pbSkill.SkillID);
        }
    }
}
