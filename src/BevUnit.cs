/*
 * A battle unit on top of the animated figure base. PreInit builds the attribute block from the
 * unit properties, picks and creates the skills, creates the brain, movement, attached-effect and
 * animation-event helpers, and then starts the figure load. Init must run after PreInit to load
 * the foot effects. Skill playback moves a three-state status through OnSkillStart, OnTriggerSkill
 * and OnSkillEnd; that status gates animation switches, and OnSkillEnd restarts the global
 * cooldown tick. UpdateEx auto-casts for right-side units at full rage and then updates the brain
 * and movement; Destroy tears down the helpers and the game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class BevUnit : SimpleFigureUnit, IUpdate
{
    #region private 
    /// <summary>
    /// Taken from the unit properties in PreInit; it can also be overwritten through UID.
    /// </summary>
    private long m_uid;
    /// <summary>
    /// Stays at one until PreInit replaces it with a uniform battleScale; UnitAttachEffect divides
    /// by it to undo the unit's scale on attached effects.
    /// </summary>
    private Vector3 m_unitScale = Vector3.one;
    #endregion private 

    #region class
    /// <summary>
    /// Normal allows ordinary animation switches. Guide_Skill and Cast_Skill mark a skill in
    /// progress and block unforced switches.
    /// </summary>
    public enum Status
    {
        Normal = 0,
        Guide_Skill = 1,
        Cast_Skill = 2,
    }
    #endregion class

    #region private 
    private UnitBrain m_UnitBrain;
    private UnitSkill[] m_UnitSkills;
    private UnitMove m_UnitMove;
    private FigureUnitConfig m_FigureUnitCnf;
    private UnitAttribute m_UnitAttribute;
    private UnitAttachEffect m_UnitAttachEffect;
    private List<Buff> m_BuffList;
    private BevUnit.Status m_status = Status.Normal;
    //GCD 全局cd 瞬发技不需要这个GCD
    private long m_gCDTick = 0;
    private tk2dUnitNormalEvent m_Tk2dUnitNormalEvent;
    private bool m_FigureLoaded;
    /// <summary>
    /// Born skills that PvpTriggerBornSkill receives before the figure has loaded; OnFigureLoaded
    /// plays and clears them during replays.
    /// </summary>
    private List<UnitSkill> m_BornSkillTriggerList;
    #endregion
    public BevUnit(FigureUnitConfig figureUnitCnf, UnitProp heroProp)
    { 
    }
    #region public 
    public UnitSkill[] aSkills
    {
        get
        {
            return m_UnitSkills;
        }
    }
    public UnitBrain aUnitBrain
    {
        get
        {
            return m_UnitBrain;
        }
    }
    public UnitMove aUnitMove
    {
        get
        {
            return m_UnitMove;
        }
    }
    public UnitAttribute aUnitAttribute
    {
        get
        {
            return m_UnitAttribute;
        }
    }
    public FigureUnitConfig aFigureUnitCnf
    {
        get
        {
            return m_FigureUnitCnf;
        }
    }
    public List<Buff> aBuffList
    {
        get
        {
            return m_BuffList;
        }
    }
    /// <summary>
    /// Set by OnSkillStart and cleared by OnSkillEnd. While it is non-null, Pause, Resume,
    /// SkillBreak and animation switches forward to this skill.
    /// </summary>
    public UnitSkill aPlayingSkill
    {
        get;
        set;
    }

    public tk2dUnitNormalEvent aTk2dUnitNormalEvent
    {
        get
        {
            return m_Tk2dUnitNormalEvent;
        }
    }
    public UnitAttachEffect aUnitAttachEffect
    {
        get
        {
            return m_UnitAttachEffect;
        }
    }
    public bool aForbidShadowY
    {
        get;
        set;
    }

    public Vector3 BattleUnitScale
    {
        get
        {
            return m_unitScale;
        }
    }

    public bool aFigureLoaded
    {
        get
        {
            return m_FigureLoaded;
        }
    }
    public BevUnit.Status UnitStatus
    {
        get
        {
            return m_status;
        }
    }

    public long UID
    {
        get
        {
            return m_uid;
        }
        set
        {
            m_uid = value;
        }
    }
    #endregion

    /// <summary>
    /// Order matters. The attribute and config must exist before CreateSkills, because the skill-id
    /// lookup reads both, and the born-skill list must exist before the figure load started by the
    /// base PreInit can call back.
    /// </summary>
    public void PreInit(FigureUnitConfig figureUnitCnf, UnitProp heroProp , UnitLeftOrRight lor)
    {
        m_uid = heroProp.UID;
        m_UnitAttribute = new UnitAttribute(this, heroProp, lor);
        m_FigureUnitCnf = figureUnitCnf;
        this.CreateSkills();
        m_BornSkillTriggerList = new List<UnitSkill>();
        m_BuffList = new List<Buff>();
        m_UnitBrain = new UnitBrain(this);
        m_UnitMove = new UnitMove(this);
        m_UnitAttachEffect = new UnitAttachEffect(this);
        m_Tk2dUnitNormalEvent = new tk2dUnitNormalEvent(this);
        // Starts loading the figure; OnFigureLoaded runs when the load completes.
        PreInit(figureUnitCnf);
        float scale = (float)m_FigureUnitCnf.battleScale;
        m_unitScale = new Vector3(scale, scale, scale);
        //战场处理
        BattleState battleState = App.State.ActivedState as BattleState;
        // The global cooldown is counted from creation, so a new unit stays in GCD until aPubCd
        // has passed.
        m_gCDTick = battleState.ElapseTime;
    }

   

    /// <summary>
    /// Loads the foot effects, which read aIsBoss and BattleUnitScale, so PreInit must have run
    /// first.
    /// </summary>
    public void Init()
    {
        m_UnitAttachEffect.Init();
    }

    //Override the base method,add trigger born skill
    protected override void OnFigureLoaded()
    {
        // Outside a replay, every skill whose triggerCondtion is 2 fires at once. In a replay,
        // only the born skills queued by PvpTriggerBornSkill play, and the queue is then emptied.
        base.OnFigureLoaded();
        m_FigureLoaded = true;
        if (!BattleApp.aBattle.IsRePlay())
        {
            TriggerBornSkill();
        }
        else
        {
            foreach (var item in m_BornSkillTriggerList)
            {
                item.TriggerSkillAni();
            }
            m_BornSkillTriggerList.Clear();
        }
        
    }

    /// <summary>
    /// skill called by outside
    /// </summary>
    /// <param name="skill"></param>
    public void OnSkillStart(UnitSkill skill)
    {
        // Normal attacks show the skill circle. Every skill pauses movement and enters Guide_Skill
        // until OnTriggerSkill moves it to Cast_Skill.
        if(skill.aSkillConf.skillType == (int)SkillType.NormalAttack)
        {
            m_UnitAttachEffect.ActiveSkillCircle(true);
        }
        m_UnitMove.Pause();
        aPlayingSkill = skill;
        this.m_status = BevUnit.Status.Guide_Skill;
    }
    public void OnTriggerSkill()
    {
        this.m_status = BevUnit.Status.Cast_Skill;
    }
    public void OnSkillEnd()
    {
        // The cooldown tick is reset here, at the end of a skill, so the global cooldown runs from
        // when the skill finishes rather than from when it starts.
        m_UnitAttachEffect.ActiveSkillCircle(false);
        m_UnitMove.Resume();
        aPlayingSkill = null;
        this.m_status = BevUnit.Status.Normal;
        BattleState battleState = App.State.ActivedState as BattleState;
        m_gCDTick = battleState.ElapseTime;
    }

    /// <summary>
    /// Returns true when no battle state is active. The unit leaves GCD only once elapsed time
    /// strictly exceeds aPubCd: with a tick of 1000 and aPubCd of 500, it is still in GCD at 1500
    /// and out at 1501.
    /// </summary>
    public bool IsInGCD()
    {
        BattleState battleState = App.State.ActivedState as BattleState;
        if (battleState == null)
            return true;

        if ((battleState.ElapseTime - m_gCDTick) > m_UnitAttribute.aPubCd)
            return false;

        return true;
    }


    /// <summary>
    /// Forced switches always pass. Otherwise a switch is refused while "win" is playing, after
    /// death, or while a skill is guiding or casting.
    /// </summary>
    protected override bool IsValidToSwitchAnimation(string name , bool forceSwitch)
    {
        if (forceSwitch)
            return true;
        if (this.IsPlaying("win"))
            return false;
        if (m_UnitAttribute != null 
            && m_UnitAttribute.aLifeState == UnitLifeState.Dead)
            return false;
        if (m_status == BevUnit.Status.Normal)
            return true;
        return false;


    }
    protected override void OnSwitchAnimtion(string preAnim, string currentAnim)
    {
        // Any accepted animation switch breaks and ends the skill in progress, and the status
        // drops back to Normal.
        if (aPlayingSkill != null)
        {
            aPlayingSkill.Break();
            aPlayingSkill.End();
        }
        this.m_status = BevUnit.Status.Normal;
    }

    public void UpdateEx()
    {
        // Auto cast only applies to right side units at full rage in PVE, camp and demo battles;
        // rage is reset only when the active skill actually triggers. A replay casts the recorded
        // skills instead, as SkillCoolingTimeMgr does.
        if (m_UnitAttribute.aUnitProp.CurEP >= UnitProp.MAX_EP
            && m_UnitAttribute.aUnitLOR == UnitLeftOrRight.Right
            && DebugBattle.EnemyCanCastSkill && App.Playback.GetMode() != PlayBackMgr.Mode.Replay)
        {
            if (BattleApp.aBattle.aBattleState.BattleType == BattleType.PVE
            || BattleApp.aBattle.aBattleState.BattleType == BattleType.CAMP
            || BattleApp.aBattle.aBattleState.BattleType == BattleType.DemoBattle)
            {
                if (CheckActiveSkillTrigger())
                {
                    TriggerAcitveSkill(null);
                    m_UnitAttribute.aUnitProp.CurEP = 0;
                }
                  
            }
        }
        // The null checks let this run on a unit whose helpers Destroy has already cleared.
        if (m_UnitBrain != null)
        {
            m_UnitBrain.UpdateEx();
        }
        if (m_UnitMove != null)
        {
            m_UnitMove.UpdateEx();
        }
    }
    /// <summary>
    /// Clamps only at the top. If MAX_EP were 100, a CurEP of 90 plus 20 would give 100; negative
    /// amounts are not clamped.
    /// </summary>
    public void AddAngerPoint(float angerPoint)
    {
        m_UnitAttribute.aUnitProp.CurEP += angerPoint;
        if (m_UnitAttribute.aUnitProp.CurEP > UnitProp.MAX_EP)
        {
            m_UnitAttribute.aUnitProp.CurEP = UnitProp.MAX_EP;
        }

    }
    /// <summary>
    /// Queues every active skill with the skill manager, passing randomValue through; auto cast
    /// passes null.
    /// </summary>
    public void TriggerAcitveSkill(float? randomValue)
    {
        foreach (UnitSkill skill in m_UnitSkills)
        {
            if (skill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
            {
                BattleApp.aSkill.AddSkill(skill, randomValue);
            }
        }
    }
    /// <summary>
    /// Returns false while the bullet manager holds this unit. Otherwise only the first active
    /// skill decides, by passing the trigger check and then the attack-distance check; a unit with
    /// no active skill gets false.
    /// </summary>
    public bool CheckActiveSkillTrigger()
    {
        if (BattleApp.aBullet.ContainEntity(this))
            return false;

        foreach (UnitSkill skill in m_UnitSkills)
        {
            if (skill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
            {
                if(!UnitBrainAssist.CheckSkillIsCanTrigger(this, skill))
                {
                    return false;
                }
                return skill.CheckAttackDisValid();
                
            }
        }
        return false;
    }

    /// <summary>
    /// For the first buff whose passTriggerSkillIDs contains the executed imp skill's id, this
    /// creates and runs each of that buff's impSkillIds. Each one runs from this unit's position
    /// against the same targets, owned by the buff's own unit skill. It returns after that buff, so
    /// later buffs are not checked.
    /// </summary>
    public void TriggerPassivitySkill(ImpUnitSkill impSkill)
    {
        //遍历Buff列表 
        foreach (Buff buff in m_BuffList)
        {
            foreach (int triggerSkillId in buff.aBuffConf.passTriggerSkillIDs)
            {
                if (triggerSkillId == impSkill.aImpSkillCnf.id)
                {
                    foreach (int passImpSkillId in buff.aBuffConf.impSkillIds)
                    {
                        // Presence check on the id before the dictionary is indexed.
                        OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, passImpSkillId);
                        ImpUnitSkill passImpSkill = Factory.CreateImpSkill(
                            buff.aImpUnitSkill.aUnitSkill,
                           ImpSkillConfig.dic[passImpSkillId],
                           this.aPostion,
                            impSkill.aSkillTargets,
                            null);
                        passImpSkill.Execute(Vector2.zero);
                    }
                    return;

                }
            }
        }
    }



    #region private 
    /// <summary>
    /// 创建技能
    /// </summary>
    private void CreateSkills()
    {
        // Creates one skill object per id, in id order, choosing the class from the config
        // skillType; anything neither passive nor active becomes a NormalUnitSkill. Duplicate ids
        // give separate skill objects.
        int[] skillIds = GetUnitSkillIds();
        m_UnitSkills = new UnitSkill[skillIds.Length];
        for (int i = 0; i < m_UnitSkills.Length; i++)
        {
            OtherUtil.CheckCollectionContain(SkillConfig.dic, skillIds[i]);
            if (SkillConfig.dic[skillIds[i]].skillType == (int)SkillType.PassivitySkill)
            {
                m_UnitSkills[i] = new PassivityUnitSkill(SkillConfig.dic[skillIds[i]], this);
            }
            else if (SkillConfig.dic[skillIds[i]].skillType == (int)SkillType.ActiveSkill)
            {
                m_UnitSkills[i] = new ActiveUnitSkill(SkillConfig.dic[skillIds[i]], this);
            }
            else
            {
                m_UnitSkills[i] = new NormalUnitSkill(SkillConfig.dic[skillIds[i]], this);
            } 
        }
    }
    /// <summary>
    /// 根据配置表决定该动态模型的技能
    /// </summary>
    /// <returns></returns>
    private int[] GetUnitSkillIds()
    {
        // When openFire is set, the config skillIds are used unfiltered.
        if (ExceptionUI.openFire)
        {
            return m_FigureUnitCnf.skillIds;
        }
        // Keeps the property skills that also appear in the config skillIds, in property order,
        // and then appends every onlySkillId. With property skills {1,2,3}, skillIds {2,3,9} and
        // onlySkillIds {7}, the result is {2,3,7}.
        if (m_FigureUnitCnf.onlySkillIds.Length > 0)
        {
            List<int> skillIds = new List<int>();
            int[] propSkills = GetPropSkills();
            foreach (int propSkillId in propSkills)
            {
                foreach (int figureSkillId in m_FigureUnitCnf.skillIds)
                {
                    if (propSkillId == figureSkillId)
                    {
                        skillIds.Add(propSkillId);
                    }
                }
            }
            foreach (int onlySkillId in m_FigureUnitCnf.onlySkillIds)
            {
                skillIds.Add(onlySkillId);
            }
            return skillIds.ToArray();
        }
        else
        {
            // With no onlySkillIds, the property skills are used unfiltered.
            return GetPropSkills();
        }
    }

    private int[] GetPropSkills()
    {
        // Heroes and called units supply the keys of their SkillDic. Any other property is treated
        // as a MonsterProp: a non-zero mainSkillID comes first, then otherSkillIDs. With main 8
        // and others {4,5} the result is {8,4,5}; with main 0 it is {4,5}.
        if (m_UnitAttribute.aUnitProp is HeroProp)
        {
            HeroProp heroProp = m_UnitAttribute.aUnitProp as HeroProp;
            int[] skillIds = new int[heroProp.SkillDic.Keys.Count];
            heroProp.SkillDic.Keys.CopyTo(skillIds, 0);
            return skillIds;
        }
        else if (m_UnitAttribute.aUnitProp is CallUnitProp)
        {
            CallUnitProp callUnitProp = m_UnitAttribute.aUnitProp as CallUnitProp;
            int[] skillIds = new int[callUnitProp.SkillDic.Keys.Count];
            callUnitProp.SkillDic.Keys.CopyTo(skillIds, 0);
            return skillIds;
        }
        else
        {
            MonsterProp heroProp = m_UnitAttribute.aUnitProp as MonsterProp;
            int length = 0;
            if (heroProp.Conf.mainSkillID != 0)
            {
                length = 1;
            }
            length += heroProp.Conf.otherSkillIDs.Length;

            int[] skillIds = new int[length];
            int index = 0;
            if (heroProp.Conf.mainSkillID != 0)
            {
                skillIds[0] = heroProp.Conf.mainSkillID;
                index++;
            }
            foreach (int otherSkillId in heroProp.Conf.otherSkillIDs)
            {
                skillIds[index] = otherSkillId;
                index++;
            }
            return skillIds;
        }

    }
    /// <summary>
    /// Linear search by config id. On a miss, it logs the unit name with every owned id wrapped as
    /// "##id##" and returns null.
    /// </summary>
    public UnitSkill GetSkill(int skillId)
    {
        foreach (UnitSkill skill in m_UnitSkills)
        {
            if (skill.aSkillConf.id == skillId)
            {
                return skill;
            }
        }
        string str = string.Empty;
        foreach (UnitSkill item in m_UnitSkills)
        {
            str += "##" + item.aSkillConf.id + "##";
        }
        Logger.LogError("the unit name:" + this.name + "--SkillIds:" + str);
        return null;
    }
    /// <summary>
    /// Plays the skill animation at once if the figure has loaded; otherwise it waits in the
    /// born-skill queue for OnFigureLoaded.
    /// </summary>
    public void PvpTriggerBornSkill(UnitSkill skill)
    {
        if (m_FigureLoaded)
            skill.TriggerSkillAni();
        else
            m_BornSkillTriggerList.Add(skill);
    }
    private void TriggerBornSkill()
    {
        foreach (UnitSkill skill in m_UnitSkills)
        {
            if (skill.aSkillConf.triggerCondtion == 2)
            {
                skill.TriggerSkillAni();
            }
        }
    }

    public override void Destroy()
    {
        // Each helper is released and nulled behind its own null check, so a partly built unit can
        // still be destroyed.
        base.Destroy();
        if (m_UnitBrain != null)
        {
            m_UnitBrain.Destroy();
            m_UnitBrain = null;
        }
        if (m_UnitSkills != null)
        {
            foreach (UnitSkill skill in m_UnitSkills)
            {
                if (skill != null)
                {
                    skill.Destroy();
                }
            }
            m_UnitSkills = null;
        }

        if (m_UnitMove != null)
        {
            m_UnitMove.DeInit();
            m_UnitMove = null;
        }

        if (m_UnitAttribute != null)
        {
            m_UnitAttribute.DeInit();
            m_UnitAttribute = null;
        }

        if (m_UnitAttachEffect != null)
        {
            m_UnitAttachEffect.DeInit();
            m_UnitAttachEffect = null;
        }

        if (m_BuffList != null)
        {
            foreach (Buff buff in m_BuffList)
            {
                if (buff != null)
                {
                    buff.DeInit();
                }
            }
            m_BuffList.Clear();
            m_BuffList = null;
        }

        if (m_Tk2dUnitNormalEvent != null)
        {
            m_Tk2dUnitNormalEvent.DeInit();
            m_Tk2dUnitNormalEvent = null;
        }

        if (m_UnitAttachEffect != null)
        {
            m_UnitAttachEffect.Destroy();
        }

        // Destroys the figure object and then, immediately, this component itself.
        GameObject.Destroy(aObj);

        m_UnitAttachEffect = null;
        GameObject.DestroyImmediate(this);
    }

    #endregion

    #region public
    /// <summary>
    /// Used by the base colour setter, so unforced colour changes are ignored while the unit is
    /// dead or edge-dead.
    /// </summary>
    protected override bool IsValidToChangeColor()
    {
        if (GetDeadState())
        {
            return false;
        }
        return true;
    }
    public override void SetUnitScale(IUpdate sender , Vector3 scale)
    {
        // A buff cannot rescale the unit while an active skill is in its guide phase. The unit
        // itself cannot rescale while UnitBrainAssist reports a grow state.
        if (sender is Buff)
        {
            if (this.aPlayingSkill != null)
            {
                if (aPlayingSkill.aSkillConf.skillType == (int)SkillType.ActiveSkill &&
                this.m_status == BevUnit.Status.Guide_Skill)
                {
                    return;
                }
            }
        }
        else if (sender is BevUnit)
        {
            if (UnitBrainAssist.CheckGrowState(this))
            {
                return;
            }
        }
        aLocalScale = scale;
        // The orientation is reapplied after the new scale because facing is stored in the sign of
        // the x scale, which the assignment above overwrites.
        SetUnitOrientation(aUnitAttribute.aUnitOrientation);
    }
    public void SetUnitOrientation(UnitLeftOrRight lor)
    {
        m_UnitAttribute.aUnitOrientation = lor;
        if (lor == UnitLeftOrRight.Left)
        {
            // Left facing goes through MathUtil.NegativeX on the scale and any other facing
            // through PositiveX; the facing is also recorded on the attribute.
            this.aLocalScale = MathUtil.NegativeX(aLocalScale);
        }
        else
        {
            this.aLocalScale = MathUtil.PositiveX(aLocalScale);
        }
    }
    /// <summary>
    /// Recursively sets the layer on the object and all its descendants, skipping any
    /// "skillResCore" child and its subtree, whose effects get their own camera layers from
    /// UnitAttachEffect.
    /// </summary>
    public void SetMainSkillLayer(GameObject obj, int layer)
    {
        obj.layer = layer;
        Transform t = obj.transform;
        for (int i = 0, len = t.childCount; i < len; ++i)
        {
            Transform tc = t.GetChild(i);
            if (tc.name == "skillResCore")
            {
                continue;
            }

            SetMainSkillLayer(tc.gameObject, layer);
        }
    }
    public override void SetOtherRelativePos(Entity entity)
    {
        m_UnitAttachEffect.SetShadowPos(entity);
    }
    public void HpAndEpRes()
    {
        // The regeneration rate is the base property plus the buff bonus, truncated to int before
        // it is applied; for example, 2.7 + 1.5 = 4.2 heals 4.
        double buffSpeed = m_UnitAttribute.aUnitProp.GetProp(UnitProp.PropDef.HP_RES) +
            BattleApp.aBuff.GetBuffAttriValue(this, UnitProp.PropDef.HP_RES);
        double epRes = m_UnitAttribute.aUnitProp.GetProp(UnitProp.PropDef.EP_RES) +
            BattleApp.aBuff.GetBuffAttriValue(this, UnitProp.PropDef.EP_RES);
        m_UnitBrain.ChangeHp((int)buffSpeed);
        m_UnitBrain.ChangeEp((int)epRes);
    }
    public override void Pause()
    {
        // Dead units are skipped. Otherwise effects, the playing skill and then the base animation
        // are paused; Resume mirrors this.
        if (m_UnitAttribute.aLifeState == UnitLifeState.Dead)
        {
            return;
        }
        m_UnitAttachEffect.Pause();
        if (aPlayingSkill != null)
        {
            aPlayingSkill.Pause();
        }
        base.Pause();
    }
    public override void Resume()
    {
        if (m_UnitAttribute.aLifeState == UnitLifeState.Dead)
        {
            return;
        }
        m_UnitAttachEffect.Resume();
        if (aPlayingSkill != null)
        {
            aPlayingSkill.Resume();
        }
        base.Resume();
    }

    public bool GetDeadState()
    {
        // EdgeDead counts as dead here, although IsValidToSwitchAnimation checks only Dead.
        if (m_UnitAttribute.aLifeState == UnitLifeState.EdgeDead || m_UnitAttribute.aLifeState == UnitLifeState.Dead)
        {
            return true;
        }
        return false;
    }

    public void OnWaveEnd()
    {
        foreach (UnitSkill skill in m_UnitSkills)
        {
            skill.OnWaveEnd();
        }
    }

    /// <summary>
    /// Same break-and-end as an animation switch, but the status is not reset here.
    /// </summary>
    public void SkillBreak()
    {
        if (aPlayingSkill != null)
        {
            aPlayingSkill.Break();
            aPlayingSkill.End();
        }
    }
    #endregion
}
