/*
 * Preloads battle resources through static state. The Load*Unit methods set an outstanding-figure
 * count for one side, and ReqFigure requests each figure animation; each completion lowers that
 * count. When both counts reach zero, OnLoaded runs the battle start stored by EnterBattle.
 * LoadEffect separately collects skill effect resource IDs into a queue, and a repeating timer
 * requests them one per tick. Ticks do nothing while an FX load is outstanding, and the queue is
 * dropped once the loaded-name limit is passed.
 */
using System;
using System.Collections.Generic;

class PreLoaderMgr
{
    /// <summary>
    /// Both counts are zero before any load starts, so this is also true then.
    /// </summary>
    public static bool aLoaded
    {
        get
        {
            return m_OwnFigureCount == 0 && m_EnemyFigureCount == 0;
        }
    }

    /// <summary>
    /// Stored by EnterBattle while loading is not done; OnLoaded runs it once and then clears it.
    /// </summary>
    static Action m_StartBattleAction;
    /// <summary>
    /// Filled by the Check* methods and drained one ID per timer tick by Dequeue.
    /// </summary>
    static Queue<int> m_ResIdList = new Queue<int>();

    static int m_OwnFigureCount;
    static int m_EnemyFigureCount;

    /// <summary>
    /// LoadEffect removes the previous timer before adding a new one, so repeated calls do not
    /// stack timers.
    /// </summary>
    static Timer m_ResLoadTimer;

    /// <summary>
    /// True from an FX request until its callback; ticks in between return without dequeuing.
    /// </summary>
    static bool m_LockTimer;

    /// <summary>
    /// Names already loaded, so repeated names are skipped; cleared when the stored battle start
    /// runs.
    /// </summary>
    static List<string> m_ResNameList = new List<string>();

    /// <summary>
    /// Once more names than this have loaded, the remaining queue is cleared and the next tick
    /// removes the timer.
    /// </summary>
    static int m_MaxEffectCount;

    /// <summary>
    /// A missing hero lowers the count and leaves its figure slot at 0, which ReqFigure skips, so
    /// the count matches the requests; for example, three UIDs with one missing give a count of 2
    /// and figures [a, 0, c].
    /// </summary>
    public static void LoadOwnUnit(long[] heroUids, Action loadedCallback)
    {
        m_OwnFigureCount = heroUids.Length;
        int[] figures = new int[m_OwnFigureCount];
        for (int i = 0; i < heroUids.Length; i++)
        {
            HeroProp hero = App.Prop.GetHeroByUID(heroUids[i]);
            if (hero == null)
            {
                m_OwnFigureCount--;
                continue;
            }
            figures[i] = App.Prop.GetHeroByUID(heroUids[i]).FigureID;
        }
        ReqFigure(figures, UnitPropType.Hero, loadedCallback);
    }

    /// <summary>
    /// Waves 1 and 2 use their own lists; any other wave number uses the wave-3 list.
    /// </summary>
    public static void LoadEnemyUnit(int pveId, int wave, Action loadedCallback)
    {
        int[] heroIds = null;
        if (wave == 1)
        {
            heroIds = PVEConfig.dic[pveId].wave1;
        }
        else if (wave == 2)
        {
            heroIds = PVEConfig.dic[pveId].wave2;
        }
        else
        {
            heroIds = PVEConfig.dic[pveId].wave3;
        }

        m_EnemyFigureCount = heroIds.Length;
        int[] figures = new int[m_EnemyFigureCount];
        for (int i = 0; i < heroIds.Length; i++)
        {
            figures[i] = MonsterConfig.dic[heroIds[i]].figureID;
        }
        ReqFigure(figures, UnitPropType.Enemy, loadedCallback);
    }

    /// <summary>
    /// Any unit type other than Hero is counted on the enemy side.
    /// </summary>
    public static void LoadUnit(int[] heroIds, UnitPropType unitType, Action loadedCallback)
    {
        int[] figures = null;
        if (unitType == UnitPropType.Hero)
        {
            m_OwnFigureCount = heroIds.Length;
            figures = new int[m_OwnFigureCount];
        }
        else
        {
            m_EnemyFigureCount = heroIds.Length;
            figures = new int[m_EnemyFigureCount];
        }

        for (int i = 0; i < heroIds.Length; i++)
        {
            figures[i] = HeroConfig.dic[heroIds[i]].figureID;
        }
        ReqFigure(figures, unitType, loadedCallback);
    }

    public void LoadScene(int sceneId, Action loadedCallback)
    {

    }

    /// <summary>
    /// Each call clears the pending queue before collecting the IDs for the given units.
    /// </summary>
    public static void LoadEffect(List<UnitProp> list
    , float loadRate, int maxEffectCount)
    {
        m_ResIdList.Clear();
        m_MaxEffectCount = maxEffectCount;
        CheckSkillEffectAniRes(list);
        NormalEvent evt = new NormalEvent();
        evt.CallbackEvent = Dequeue;
        App.aTimer.RemoveTimerImmediately(m_ResLoadTimer);
        m_ResLoadTimer = App.aTimer.AddTimer(loadRate, evt, TimerType.Repeat);
    }

    /// <summary>
    /// Figure ID 0 marks an empty slot and is skipped. Each completion lowers the side's count, and
    /// the completion that brings it to zero runs loadedCallback.
    /// </summary>
    public static void ReqFigure(int[] figureIds, UnitPropType unitType, Action loadedCallback)
    {
        for (int i = 0; i < figureIds.Length; i++)
        {
            if (figureIds[i] == 0)
            {
                continue;
            }

            if (!FigureUnitConfig.dic.ContainsKey(figureIds[i]))
            {
                Logger.LogError("the dic not contain th key figureId:" + figureIds[i]);
            }
            ResManager.ReqPreLoadedAnimation(FigureUnitConfig.dic[figureIds[i]].unitCollectionName, () =>
               {
                   bool isAllLoaded = false;
                   if (unitType == UnitPropType.Hero)
                   {
                       m_OwnFigureCount--;
                       isAllLoaded = m_OwnFigureCount == 0 ? true : false;
                   }
                   else
                   {
                       m_EnemyFigureCount--;
                       isAllLoaded = m_EnemyFigureCount == 0 ? true : false;
                   }
                   Logger.LogMsg("m_EnemyFigureCount:" + m_EnemyFigureCount + "    m_OwnFigureCount:" + m_OwnFigureCount);
                   if (isAllLoaded)
                   {
                       if (loadedCallback != null)
                       {
                           loadedCallback();
                           // All callbacks from one call capture the same loadedCallback variable,
                           // so clearing it means it runs at most once.
                           loadedCallback = null;
                       }
                       // One side finishing is not enough: OnLoaded starts the battle only if the
                       // other side's count is also zero.
                       OnLoaded();
                   }
               }
            );
        }
    }

    /// <summary>
    /// The connecting frame is closed before the stored start runs.
    /// </summary>
    static void OnLoaded()
    {
        if (!aLoaded)
        {
            return;
        }
        if (m_StartBattleAction != null)
        {
            m_ResNameList.Clear();
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
            m_StartBattleAction();
            m_StartBattleAction = null;
        }
    }

    public static void Reslease()
    {
        ResManager.ReleasePreLoadedAniObj();
    }

    /// <summary>
    /// If loading is not done, this callback replaces any start stored earlier.
    /// </summary>
    public static void EnterBattle(Action callback)
    {
        if (aLoaded)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            m_StartBattleAction = callback;
        }
    }

    /// <summary>
    /// Runs on each timer tick. When the queue is empty, the timer is removed; IDs missing from
    /// ResAniConfig are skipped by recursing, so one tick moves on to the next usable ID.
    /// </summary>
    static void Dequeue()
    {
        if (m_LockTimer)
        {
            return;
        }
        if (m_ResIdList.Count == 0)
        {
            App.aTimer.RemoveTimerLater(m_ResLoadTimer);
            return;
        }
        int resId = m_ResIdList.Dequeue();
        if (ResAniConfig.dic.ContainsKey(resId))
        {
            ReqResAni(resId);
        }
        else
        {
            Dequeue();
        }
    }

    /// <summary>
    /// Names already loaded or empty are skipped at once. Only FxAni resources are requested, and
    /// they lock the timer until their callback runs; Tk2d types move on to the next ID, and any
    /// other type ends the tick.
    /// </summary>
    static void ReqResAni(int resId)
    {
        ResAniConfig resConf = ResAniConfig.dic[resId];
        if (m_ResNameList.Contains(resConf.aniResName) || resConf.aniResName == string.Empty)
        {
            Dequeue();
            return;
        }
        switch ((SkillResType)resConf.aniResType)
        {
            case SkillResType.FxAni:
                m_LockTimer = true;
                ResManager.ReqFXGameObjectAnimation(resConf.aniResName, (obj) =>
                {
                    m_LockTimer = false;
                    m_ResNameList.Add(resConf.aniResName);
                    if (m_ResNameList.Count > m_MaxEffectCount)
                    {
                        m_ResIdList.Clear();
                    }
                }
                    );
                break;
            case SkillResType.Tk2dAni:
            case SkillResType.Tk2dColl:
                Dequeue();
                break;
        }

    }

    /// <summary>
    /// Only skills the unit actually has (level above zero) contribute. Effect and be-hit IDs are
    /// checked before being queued, while bullet and buff IDs may repeat; ReqResAni's name check
    /// skips repeated names.
    /// </summary>
    static void CheckSkillEffectAniRes(List<UnitProp> list)
    {
        foreach (var unitProp in list)
        {
            foreach (var skillId in FigureUnitConfig.dic[unitProp.FigureID].skillIds)
            {
                SkillConfig skillConf = SkillConfig.dic[skillId];
                int lv = unitProp.GetSkillLv(skillConf.id);
                if (lv == 0)
                {
                    continue;
                }
                foreach (var resId in skillConf.effectResAniIds)
                {
                    if (!m_ResIdList.Contains(resId))
                    {
                        m_ResIdList.Enqueue(resId);
                    }
                }
                foreach (var implSkillId in skillConf.impSkillIds)
                {
                    CheckBulletAniRes(ImpSkillConfig.dic[implSkillId]);
                    foreach (var beHitId in ImpSkillConfig.dic[implSkillId].beHitIds)
                    {
                        CheckHeHitAniRes(BeHitConfig.dic[beHitId]);
                    }
                    CheckBuffAniRes(ImpSkillConfig.dic[implSkillId]);
                }
            }
        }
    }

    static void CheckHeHitAniRes(BeHitConfig conf)
    {
        foreach (var resId in conf.resAniIds)
        {
            if (!m_ResIdList.Contains(resId))
            {
                m_ResIdList.Enqueue(resId);
            }
        }
    }

    /// <summary>
    /// A bullet whose be-hit ID is not in BeHitConfig is skipped entirely, including its own
    /// animation IDs.
    /// </summary>
    static void CheckBulletAniRes(ImpSkillConfig conf)
    {
        foreach (var bulletId in conf.bulletIds)
        {
            BulletConfig bulletConf = BulletConfig.dic[bulletId];
            if (!BeHitConfig.dic.ContainsKey(bulletConf.beHitId))
            {
                continue;
            }
            CheckHeHitAniRes(BeHitConfig.dic[bulletConf.beHitId]);
            if (ResAniConfig.dic.ContainsKey(bulletConf.resAniId))
            {
                m_ResIdList.Enqueue(bulletConf.resAniId);
            }
            foreach (var resid in bulletConf.bulletAttachResAniIds)
            {
                m_ResIdList.Enqueue(resid);
            }
        }
    }

    /// <summary>
    /// As with bullets, a buff without a valid be-hit entry contributes none of its animation IDs.
    /// </summary>
    static void CheckBuffAniRes(ImpSkillConfig conf)
    {
        foreach (var buffId in conf.buffIds)
        {
            BuffConfig buffConf = BuffConfig.dic[buffId];
            if (!BeHitConfig.dic.ContainsKey(buffConf.beHitId))
            {
                continue;
            }
            CheckHeHitAniRes(BeHitConfig.dic[buffConf.beHitId]);
            foreach (var resid in buffConf.resAniIds)
            {
                m_ResIdList.Enqueue(resid);
            }
        }
    }
}
