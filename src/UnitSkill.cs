/*
 * Runs one skill of a unit from configuration. Construction builds one ImpUnitSkill per configured
 * id. A trigger ends the owner's playing skill and picks targets. With no targets the owner goes
 * back to moving; otherwise the owner turns, plays the skill animation, starts its effect and
 * resumes cooldown. ExecuteImpSkill runs the imps at each trigger point, and attempts are recorded
 * for playback with the random value set through InitRandomValue.
 */
using UnityEngine;
using TurnBasedBattle;
using System;
using System.Collections.Generic;

internal class UnitSkill : IUpdate
{
    protected BevUnit m_SkillOwner;

    protected SkillConfig m_SkillConf;

    /// <summary>
    /// Same length as impSkillIds; a slot stays null when its id is not in ImpSkillConfig.dic or
    /// the factory returns null, so every loop checks for null.
    /// </summary>
    ImpUnitSkill[] m_ImpSkills;

    List<BevUnit> m_SkillTargets;

    tk2dSkillNormalEvent m_tk2dEvent;

    /// <summary>
    /// Set only by InitRandomValue and written into each playback record.
    /// </summary>
    private float m_randomValue;
    private float? m_tmpRandomValue;

    /// <summary>
    /// Made on a trigger when the config lists effect animations; UpdateEx ticks it.
    /// </summary>
    private Effect m_Effect;

    public SkillConfig aSkillConf
    {
        get
        {
            return m_SkillConf;
        }
    }

    public BevUnit aSkillOwner
    {
        get
        {
            return m_SkillOwner;
        }
    }

    public List<BevUnit> aSkillTargets
    {
        get
        {
            return m_SkillTargets;
        }
    }

    public ImpUnitSkill[] aImpSkills
    {
        get
        {
            return m_ImpSkills;
        }
    }

    public float RandomValue
    {
        get
        {
            return m_randomValue;
        }
    }
    /// <summary>
    /// 技能的输出是否被计算
    /// </summary>
    public bool EPCalced { get;set; }
   

    public UnitSkill(SkillConfig skillCnf, BevUnit skillOwner)
    {
        this.m_SkillOwner = skillOwner;
        this.m_SkillConf = skillCnf;
        Init();
    }

    public virtual void Init()
    {
        // Created before the imps; PlayAni hands its callbacks to the owner's animator.
        m_tk2dEvent = new tk2dSkillNormalEvent(this);//初始化动画的回调类

        m_ImpSkills = new ImpUnitSkill[m_SkillConf.impSkillIds.Length];
        for (int i = 0; i < m_SkillConf.impSkillIds.Length; i++)
        {
            if (!OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, m_SkillConf.impSkillIds[i]))
            {
                Debug.LogError("InValid impSkillID, m_SkillConf.ID:" + m_SkillConf.id);
                continue;
            }
            ImpUnitSkill impSkill = Factory.CreateImpSkill(this, ImpSkillConfig.dic[m_SkillConf.impSkillIds[i]], Vector2.zero, null, null);
            if (impSkill == null)
            {
                Debug.LogError("the impUnitskill is null ,ImpSkillConfig Id: " + m_SkillConf.impSkillIds[i]);
            }
            else
            {
                m_ImpSkills[i] = impSkill;
            }
        }

    }

    public void UpdateEx()
    {
        if (m_Effect != null)
        {
            m_Effect.UpdateEx();
        }
    }

    /// <summary>
    /// 重置cooling时间
    /// </summary>
    public void Reset()
    {
        // Hands this skill to BattleApp.aSkillTime to reset its cooling time; OnTriggerSkillAni
        // later calls ResumeTime for it.
        BattleApp.aSkillTime.ResetCoolingTime(this);//：计算cooling时间
    }

    public long aCalledUnitUid { get; set; }

    public virtual void TriggerSkillAni(long[] targets, int[] implSkillIds)
    {
        // A dead owner does nothing, and nothing is recorded for playback.
        if (m_SkillOwner.GetDeadState())
        {
            return;
        }
        Logger.LogMsg("figureId:" + m_SkillOwner.aFigureUnitCnf.id + "   " + m_SkillOwner.aUnitAttribute.aUnitOrientation + "-- targets.Length: " + targets.Length + "  unitSkill des:" + m_SkillConf.desc);


        //recordUIDs偶尔会出现问题，是某个单位根本没有加载完毕，当SpawnUnit还没被调用时，m_ReadyList中根本没有该对象，
        //因为是异步加载，时机我还没找到
        UnitBrainAssist.SetRecordTargetUIds(targets);

        // Condition 1 does nothing here, 2 hands the skill to the owner's PvpTriggerBornSkill, and
        // any other value triggers it directly.
        if (m_SkillConf.triggerCondtion == 1)
        {
        }
        else if(m_SkillConf.triggerCondtion == 2)//2015-2-6 trigger another unit's skill
        {
            m_SkillOwner.PvpTriggerBornSkill(this);  
        }
        else
        {
            TriggerSkillAni();
        }
    }

    public virtual void TriggerSkillAni()
    {
        if (m_SkillOwner.aPlayingSkill != null)
        {
            m_SkillOwner.aPlayingSkill.End();
        }
        CalcuAttackTarget();
        // With no targets the unit goes back to moving; the try is recorded too, since a replay
        // tries nothing by itself and a summoned unit starts moving only so.
        if (m_SkillTargets.Count == 0)
        {
            m_SkillOwner.aUnitBrain.Move();
            PushToPlayBack(m_randomValue);
            return;
        }

        //通知skill不能触发技能效果
        // Reset for every use: an interrupted use leaves its count behind.
        m_tk2dEvent.ResetTriggerCount();

        DebugBattle.s_skillInfos.Add(LogInfo());
        OnTriggerSkillAni();
        PushToPlayBack(m_randomValue);
    }

    public virtual bool CondTriggerSkillAni(Vector2 pos)
    {
        return true;
    }

    protected void CalcuAttackTarget()
    {
        OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_SkillConf.targetSelectorId);
        // Replaces m_SkillTargets with a fresh query around the owner's current position.
        m_SkillTargets = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_SkillConf.targetSelectorId], m_SkillOwner, m_SkillOwner.aPostion);
    }

    /// <summary>
    /// 检测技能范围类是否可以发动,给技能卡提供可用性测试
    /// </summary>
    public bool CheckAttackDisValid()
    {
        OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_SkillConf.targetSelectorId);
        List<BevUnit> targetList = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_SkillConf.targetSelectorId], m_SkillOwner, m_SkillOwner.aPostion);
        // Same query as CalcuAttackTarget, but the result is not stored, so m_SkillTargets is left
        // unchanged.
        if (targetList.Count > 0)
        {
            return true;
        }
        return false;
    }

    //接受回放设置的随机值
    public void InitRandomValue(float? value)
    {
        if (!value.HasValue)//不是记录设置的
        {
            // Unity's float Range includes both ends, so the value lies in 0 to 1 inclusive; a
            // recorded value is reused so a replay gets the same number.
            m_randomValue = UnityEngine.Random.Range(0, 1f);
        }
        else
        {
            m_randomValue = value.Value;
        }
    }

    /// <summary>The debug panel's skill log line: the time, the owner's uid, the skill.</summary>
    public string LogInfo()
    {
        return Time.time + " uid:" + m_SkillOwner.UID + " skill:" + m_SkillConf.id + " " + m_SkillConf.name;
    }

    /// <summary>
    /// Only record mode enqueues; the entry holds the battle tick and the wave so playback can find
    /// the same moment. Born skills are left out: they fire by themselves in a replay too.
    /// </summary>
    protected void PushToPlayBack(float randomValue)
    {
        if (App.Playback.GetMode() == PlayBackMgr.Mode.Record && m_SkillConf.triggerCondtion != 2)
        {
            var battleState = App.State.ActivedState as BattleState;
            // Outside a BattleState nothing is recorded.
            if (battleState != null)
            {
                var e = new PlayBackPVESkill
                {
                    Tick = battleState.ElapseTime,
                    SkillID = aSkillConf.id,
                    UID = aSkillOwner.UID,
                    Wave= battleState.CurWave,
                    RandomValue=randomValue,
                };
                App.Playback.Enquene(e);
            }
        }
    }

    /// <summary>
    /// 处理技能的类型:HP恢复类型,攻击类型
    /// </summary>
    protected virtual void OnTriggerSkillAni()
    {
        // Cooldown resumes here only for a skill that is not an ActiveUnitSkill and has
        // triggerCondtion 0.
        if (!(this is ActiveUnitSkill))
        {
            if (m_SkillConf.triggerCondtion == 0)
            {
                BattleApp.aSkillTime.ResumeTime(this);//计算Unitskill的cooling时间
            }
        }
        for (int i = 0; i < m_SkillTargets.Count; i++)
        {
            // Turns toward each target except the owner itself, yet always toward the last one;
            // e.g. [A, owner] ends facing the owner, while [owner, A] faces A.
            if (m_SkillOwner != aSkillTargets[i] || i == m_SkillTargets.Count - 1)
            {
                m_SkillOwner.aUnitMove.SetUnitOrientation(m_SkillTargets[i]);//设置unit的移动方向
            }
        }
        // If the clip is missing, PlayAni passes the skill to RemoveSkill, but the steps below
        // still run.
        PlayAni();

        m_SkillOwner.OnSkillStart(this);//技能开始
        if (m_SkillConf.effectResAniIds.Length > 0)
        {
            // A new Effect replaces the field on every trigger.
            m_Effect = new Effect(this, m_SkillOwner.aFigureUnitCnf);
        }
        // Marks this use's output as not yet calculated.
        EPCalced = false;
    }

    protected void PlayAni()
    {
        if (!m_SkillOwner.ContainsClip(m_SkillConf.skillAniName))
        {
            Debug.LogError("Cannot cast skill id:" + aSkillConf.id + "  ,  for animation is invalid,  animation Name :" + m_SkillConf.skillAniName);
            BattleApp.aSkill.RemoveSkill(this);
            return;
        }
        if (m_SkillConf.skillSeName != string.Empty)
        {
            AudioMgr.PlaySE(m_SkillConf.skillSeName);
        }

        bool stopCurAni = false;
        // Only an ActiveUnitSkill stops the owner's current animation when its own starts.
        if (this is ActiveUnitSkill)
        {
            stopCurAni = true;
        }
        // Completion and animation events go to m_tk2dEvent, which holds this skill.
        m_SkillOwner.Play(m_SkillConf.skillAniName, dalmetor.dalmetorAnimator.WrapMode.Once, m_tk2dEvent.AnimationCompleted, m_tk2dEvent.AnimationEventTriggered, stopCurAni);//播放指定动画
    }

    /// <summary>
    /// triggerCount:技能第几次被触发
    /// </summary>
    /// <param name="pos">攻击的坐标</param>
    /// <param name="triggerCount"></param>
    public virtual void ExecuteImpSkill(Vector2 pos, int triggerCount)
    {
        // The trigger sound plays once per call, even when every imp is skipped.
        if (m_SkillConf.skillTriggerSeName != string.Empty)//播放技能音效
        {
            AudioMgr.PlaySE(m_SkillConf.skillTriggerSeName);
        }
        foreach (ImpUnitSkill imp in m_ImpSkills)  //unitSkill执行impSkill
        {
            if (imp != null)
            {
                // A triggerLimit imp runs only on trigger count 0; with counts 0, 1 and 2 it runs
                // once, while other imps run three times.
                if (triggerCount == 0 || !imp.aImpSkillCnf.triggerLimit)
                {
                    imp.Execute(pos);
                }
            }
        }
    }

    /// <summary>
    /// //技能结束
    /// </summary>
    public virtual void End()
    {
        // The effect is left running; only Break, OnWaveEnd, Dead and Destroy remove it.
        foreach (ImpUnitSkill imp in m_ImpSkills)
        {
            if (imp != null)
            {
                imp.End();
            }
        }
        // OnSkillEnd runs after every imp has ended.
        m_SkillOwner.OnSkillEnd();
    }
    /// <summary>
    /// 打断
    /// </summary>
    public void Break()
    {
        if (m_Effect!=null)
        {
            // Destroyed, but the reference is kept; only Destroy calls DeInit and sets the field
            // to null.
            m_Effect.Destroy();
        }
    }
    /// <summary>
    /// 暂停
    /// </summary>
    public virtual void Pause()
    {
        if (m_Effect != null)
        {
            m_Effect.Pause();
        }
    }
    /// <summary>
    /// 回复
    /// </summary>
    public virtual void Resume()
    {
        if (m_Effect != null)
        {
            m_Effect.Resume();
        }
    }
    public void OnWaveEnd()
    {
        if (m_Effect != null)
        {
            m_Effect.Destroy();
        }
    }
    public void Dead()
    {
        if (m_Effect != null)
        {
            m_Effect.Destroy();
        }
    }
    public void Destroy()
    {
        // The owner is dropped first; nothing after this line reads it.
        m_SkillOwner = null;
        if (m_SkillTargets != null)
        {
            // The list is cleared in place, so anyone still holding aSkillTargets sees it empty.
            m_SkillTargets.Clear();
            m_SkillTargets = null;
        }
        if (m_ImpSkills != null)
        {
            foreach (ImpUnitSkill imp in m_ImpSkills)
            {
                if (imp != null)
                {
                    imp.Destroy();
                }
            }
            m_ImpSkills = null;
        }
        if (m_tk2dEvent != null)
        {
            m_tk2dEvent.DeInit();
        }
        if (m_Effect != null)
        {
            m_Effect.DeInit();
            m_Effect=null;
        }
    }
}
