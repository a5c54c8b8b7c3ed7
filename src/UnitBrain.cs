/*
 * Drives one battle unit's reactions: it forwards per-call updates to the unit's skills, sends the
 * unit toward an enemy, applies live damage and healing, and reapplies recorded skill effects
 * during replay. Damage ends in BeHurted or ChangeHp, which clamp HP at zero and then run
 * PlayDeadAni followed by Dead(false). Dead marks the unit EdgeDead and, unless the unit can
 * revive, reports it to the battle and detaches its effects. When IsRePlay is true, the live HP
 * arithmetic is skipped. ReplayBeHurted then writes recorded HP and EP values directly and uses
 * ChangeHp only for popups and the death check.
 */
using System;
using UnityEngine;

/// <summary>
/// 战斗角色通用函数
/// </summary>
class UnitBrain : IUpdate
{
    /// <summary>
    /// The unit that every method acts on. It stays null if the constructor got null, and Destroy
    /// sets it back to null, so the brain must not be used after either case.
    /// </summary>
    private BevUnit m_FigureUnit;

    public UnitBrain(BevUnit figureUnit)
    {
        // A null unit is logged instead of thrown. The brain is still constructed but has no unit.
        if (figureUnit == null)
        {
            Debug.LogError("figureUnit is null");
            return;
        }
        m_FigureUnit = figureUnit;
    }

    public void UpdateEx()
    {
        // Ticks each of the unit's skills once per call, in list order. This is the only
        // per-update work the brain does.
        foreach (UnitSkill skill in m_FigureUnit.aSkills)
        {
            skill.UpdateEx();
        }
    }

    /// <summary>
    /// 进入战场
    /// </summary>
    public void EnterBattle()
    {
        // Entering battle is just a first call to Move, which picks the nearest enemy row.
        Move();
    }

    /// <summary>
    /// 下一波移动
    /// </summary>
    public void MoveToNextWave()
    {
        // Restores HP and EP, loops the move clip and drops the playing-skill reference before the
        // wave move starts, then faces the unit left.
        m_FigureUnit.HpAndEpRes();
        m_FigureUnit.Play("move", dalmetor.dalmetorAnimator.WrapMode.Loop);
        m_FigureUnit.aPlayingSkill = null;

        m_FigureUnit.aUnitMove.MoveToNextWave();
        m_FigureUnit.SetUnitOrientation(UnitLeftOrRight.Left);
    }

    //死亡播放动画
    void PlayDeadAni()
    {
        // With no "dead" clip, the battle is told right away that this unit's death animation has
        // finished, without waiting for the clip.
        if (m_FigureUnit.ContainsClip("dead") == false)
        {
            BattleApp.aBattle.SomeOneUnitDeadAniCompleted(m_FigureUnit);
        }
        // Resume runs before the death clip is played, so the clip does not start while the unit
        // is paused.
        m_FigureUnit.Resume();
        // Forced, so that a unit killed in the middle of a skill still plays its death and is
        // counted dead.
        m_FigureUnit.Play("dead", dalmetor.dalmetorAnimator.WrapMode.Once, (a) =>
        {
            // A revivable unit skips the death rewards here. Only a unit that cannot revive runs
            // DeadAniCompleteCallback when the clip ends, and that happens before the normal
            // animation-completed event is forwarded.
            if (m_FigureUnit.aFigureUnitCnf.canRevive == false)
                DeadAniCompleteCallback();

            m_FigureUnit.aTk2dUnitNormalEvent.AnimationCompleted(a);

        }, m_FigureUnit.aTk2dUnitNormalEvent.AnimationEventTriggered, true);
    }

    public void DeadAniCompleteCallback()
    {
        // Applies the death rewards. The prop's OnBattleDead runs at the unit's position, then a
        // monster with a positive CoinOnDead shows a floating coin text through AddCoin.
        m_FigureUnit.aUnitAttribute.aUnitProp.OnBattleDead(m_FigureUnit.aPostion);

        if (m_FigureUnit.aUnitAttribute.aUnitProp is MonsterProp)
        {
            MonsterProp prop = ((MonsterProp)m_FigureUnit.aUnitAttribute.aUnitProp);
            if (prop.CoinOnDead > 0)
            {
                AddCoin(prop.CoinOnDead);
            }
        }
    }

    public void Dead(bool forceExe)
    {
        // The EdgeDead flag is set even on the early return. A revivable unit stops here unless
        // forceExe is true, so it is not reported to the battle, keeps its EP and gets no
        // UnitDeadScript.
        m_FigureUnit.aUnitAttribute.aLifeState = UnitLifeState.EdgeDead;
        if (m_FigureUnit.aFigureUnitCnf.canRevive && !forceExe)
            return;
        BattleApp.aBattle.SomeOneUnitDead(m_FigureUnit);
        m_FigureUnit.aUnitAttribute.aUnitProp.CurEP = 0;
        m_FigureUnit.aObj.AddComponent<UnitDeadScript>();
        m_FigureUnit.aUnitAttachEffect.UnitDead();

        AudioMgr.PlaySE(m_FigureUnit.aFigureUnitCnf.deadSeName);

    }

    //被攻击者死亡
    public void BeAttackerDead(BevUnit beAttacker)
    {
        // Called on an attacker when its target dies. An attacker that is not playing a skill
        // looks for a new target through Move, and one in the middle of a skill is left to finish.
        if (m_FigureUnit.aPlayingSkill == null)
        {
            m_FigureUnit.aUnitBrain.Move();
        }
    }
    /// <summary>
    /// 被打函数，播放动画
    /// </summary>
    public void BeHurted(int point, BevUnit attacker, ImpUnitSkill attackerImpSkill, bool isCrt)
    {
        // Buffs on this unit can block the skill's magic or physical damage. In that case nothing
        // happens, not even a popup.
        if (UnitBrainAssist.CheckReceiveHurt(m_FigureUnit, attackerImpSkill.aUnitSkill) == false)
            return;

        // Hitting a unit that is already dead only tells the attacker to move on.
        if (m_FigureUnit.GetDeadState())
        {
            attacker.aUnitBrain.BeAttackerDead(m_FigureUnit);
            return;
        }
        if (BattleApp.aBattle.IsRePlay() == false)
        {
            // The life bar gets the HP before the hit, CurHP + point. For example, 100 HP hit for
            // 30 stores 70 and passes 100, so the bar can animate down.
            m_FigureUnit.aUnitAttribute.aUnitProp.CurHP -= point;
            BattleApp.aBattle.atk2dBattleFrame.ShowLifeBar(m_FigureUnit, (float)m_FigureUnit.aUnitAttribute.aUnitProp.CurHP + point);

            BeHitAni(attackerImpSkill.aImpSkillCnf.id);

        }
        // This check also runs in replay. HP at or below zero is clamped to 0, the attacker is
        // told first, and then the death clip and Dead(false) follow in that order.
        if (m_FigureUnit.aUnitAttribute.aUnitProp.CurHP <= 0)
        {
            m_FigureUnit.aUnitAttribute.aUnitProp.CurHP = 0;
            attacker.aUnitBrain.BeAttackerDead(m_FigureUnit);//被攻击者死亡
            PlayDeadAni();//播放死亡动画
            Dead(false);
        }
        if (BattleApp.aBattle.IsRePlay() == false)
        {
            // The damage popup is skipped in replay, where ReplayBeHurted shows its own text.
            BattleApp.aBattle.atk2dBattleFrame.ShowText(m_FigureUnit, "-" + point, 0, new Vector3(0.8f, 0.8f, 0.8f), isCrt);
        }
    }

    /// <summary>
    /// 回放被打函数
    /// </summary>
    public void ReplayBeHurted(PlayBackSkillEffect data)
    {
        // Reapplies one recorded skill effect. Both units are looked up by UID from the record,
        // and either may be null.
        BevUnit attacker = BattleApp.aBattle.GetBevUnitByUID(data.srcUID);
        BevUnit beAttacker = BattleApp.aBattle.GetBevUnitByUID(data.UID);
        // A missing target means it was already removed, so the attacker's skill is sent a
        // synthetic "dead" animation event for that UID instead, when that skill is found.
        if (beAttacker == null)//被打死者被删除
        {
            ImpUnitSkill attackerImpSkill = attacker == null ? null : GetUnitImpSkillIns(attacker, data);
            if (attackerImpSkill == null)
            {
                return;
            }
            // The payload embeds the attacker skill's config id. The skill's aCalledUnitUid is set
            // to the removed target's UID just before the event is triggered.
            string value = "dead(0" + ", " + 0 + "," + attackerImpSkill.aUnitSkill.aSkillConf.id + ")";
            attackerImpSkill.aUnitSkill.aCalledUnitUid = data.UID;
            attackerImpSkill.aUnitSkill.aSkillOwner.aTk2dUnitNormalEvent.AnimationEventTriggered("dead", value, true);
            return;
        }
        bool ignoreAtkAni = false;
        // Poison, burn and ice show a status text from BattleJumpTextConfig entries 9, 6 and 7. A
        // critical strike shows nothing here, but it sets ignoreAtkAni, which is later passed as
        // ChangeHp's isCrt flag.
        switch (data.effectState)
        {
            case ((int)SkillEffectState.Poison):
                BattleApp.aBattle.atk2dBattleFrame.ShowText(beAttacker, BattleJumpTextConfig.dic[9].desc, BattleJumpTextConfig.dic[9].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            case ((int)SkillEffectState.Burn):
                BattleApp.aBattle.atk2dBattleFrame.ShowText(beAttacker, BattleJumpTextConfig.dic[6].desc, BattleJumpTextConfig.dic[6].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            case ((int)SkillEffectState.Ice):
                BattleApp.aBattle.atk2dBattleFrame.ShowText(beAttacker, BattleJumpTextConfig.dic[7].desc, BattleJumpTextConfig.dic[7].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            case ((int)SkillEffectState.CriticalStrike):
                ignoreAtkAni = true;
                break;
        }

        //修改HP
        double result = data.curHP - beAttacker.aUnitAttribute.aUnitProp.CurHP;
        Logger.LogMsg(beAttacker.aUnitAttribute.aUnitLOR + "  beAttacker preHP:" + beAttacker.aUnitAttribute.aUnitProp.CurHP + "  curHp:" + data.curHP + "  result:" + result + "  uid:" + beAttacker.UID + " " + beAttacker.name);

        // result was taken before this overwrite and is the signed change. For example, a recorded
        // 40 against a current 70 gives -30 (damage), and a recorded 90 against 70 gives +20
        // (healing).
        beAttacker.aUnitAttribute.aUnitProp.CurHP = Math.Max(0, data.curHP);
        // Buff-sourced changes (srcBuffID nonzero) skip the life-bar animation. For other changes
        // the bar starts from CurHP - result, which is the HP before the change.
        if (data.srcBuffID == 0)
        {
            BattleApp.aBattle.atk2dBattleFrame.ShowLifeBar(beAttacker, (float)beAttacker.aUnitAttribute.aUnitProp.CurHP - (float)result);
        }

        // A target left at 0 HP shows text entry 1 over the attacker, but only if the attacker
        // still exists.
        if (beAttacker.aUnitAttribute.aUnitProp.CurHP == 0)
        {
            if (attacker != null)
            {
                BattleApp.aBattle.atk2dBattleFrame.ShowText(attacker, BattleJumpTextConfig.dic[1].desc, BattleJumpTextConfig.dic[1].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
            }
            Logger.LogWarning(beAttacker.aUnitAttribute.aUnitOrientation + " : " + beAttacker.aTrans.name);

        }

        //被影响点修改
        double epResult = data.curEP - beAttacker.aUnitAttribute.aUnitProp.CurEP;
        // A nonzero HP change is pushed away from zero to at least 1, so small changes still show:
        // -0.4 becomes -1 and 0.3 becomes 1. Healing also puts the unit back in the Living state.
        if (Math.Abs(result) > float.Epsilon)
        {
            if (result <= 0)
            {
                //伤害最小为1
                result = Math.Min(-1, result);
            }
            else
            {
                //治疗最小为1
                result = Math.Max(1, result);
                beAttacker.aUnitAttribute.aLifeState = UnitLifeState.Living;
            }

            // When IsRePlay is true, ChangeHp changes no HP itself, so the value already written
            // above is not applied twice. It still shows the popup and runs the death check.
            ChangeHp((int)result, ignoreAtkAni);

            // Only direct damage, not buff damage, plays the hit animation.
            if (result < 0 && data.srcBuffID == 0)
            {
                BeHitAni(data.srcSkillImplID);
            }

            string attackerName = string.Empty;
            if (attacker != null)
            {
                attackerName = attacker.aUnitAttribute.aUnitLOR + " " + attacker.name;
            }

            if (beAttacker.name == "剑魔" && beAttacker.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right)
            {
                Debug.LogError(beAttacker.aUnitAttribute.aUnitLOR + " " + beAttacker.name + " beAttackerHp:" + result + "    " + attackerName + "  beAttackerCurHp:" + beAttacker.aUnitAttribute.aUnitProp.CurHP);
            }
        }
        // The recorded EP difference goes through AddAngerPoint rather than being written
        // directly.
        if (Math.Abs(epResult) > float.Epsilon)
        {
            beAttacker.AddAngerPoint((float)epResult);
        }

        //攻击者修改HP
        if (attacker == null || beAttacker == null)
            return;

        // The attacker side mirrors the target side. Recorded HP is written back with a floor of
        // 0, any change is shown through ChangeHp without the critical flag, and the EP difference
        // goes to AddAngerPoint.
        double attackerResult = data.srcCurHP - attacker.aUnitAttribute.aUnitProp.CurHP;
        attacker.aUnitAttribute.aUnitProp.CurHP = Math.Max(0, data.srcCurHP);
        double attackerEpResult = data.srcCurEP - attacker.aUnitAttribute.aUnitProp.CurEP;

        //攻击者回复点数展示
        if (Math.Abs(attackerResult) > float.Epsilon)
        {
            attacker.aUnitBrain.ChangeHp((int)attackerResult);
        }

        //攻击者增加怒气
        if (Math.Abs(attackerEpResult) > float.Epsilon)
        {
            attacker.AddAngerPoint((float)attackerEpResult);
        }

        Logger.LogMsg(attacker.aUnitAttribute.aUnitLOR + "  attacker preHP:" + attacker.aUnitAttribute.aUnitProp.CurHP + "  curHp:" + data.srcCurHP + "  result:" + attackerResult + "  uid:" + attacker.UID + " " + attacker.name);

        //广播unitbuff
        //攻击者造成伤害buff
        ImpUnitSkill beAttackerImpSkill = GetUnitImpSkillIns(attacker, data);
        // Recorded buffs are created from the attacker's matching implementation skill. If that
        // skill is missing, an error is logged and every buff is skipped.
        if (beAttackerImpSkill == null)
        {
            Logger.LogError(m_FigureUnit.aFigureUnitCnf.unitCollectionName + "  ImpSkill is null: data.srcSkillImplID==" + data.srcSkillImplID);
            return;
        }

        foreach (int bufID in data.buffIDs)
        {
            // Stops once the target is dead, so the buffs after that point in the list are not
            // created.
            if (beAttacker.GetDeadState())
                break;
            Factory.CreateBuff(beAttacker, beAttackerImpSkill, BuffConfig.dic[bufID], beAttacker.aPostion, null);
        }
    }

    /// <summary>
    /// Finds the ImpUnitSkill instance on the attacker that produced the effect. A config with a
    /// nonzero triggerToImpUnitSkillID is redirected to that id, which must itself exist in the
    /// config; otherwise the recorded id is used. Returns the first instance with that id across
    /// the attacker's skills, or null.
    /// </summary>
    ImpUnitSkill GetUnitImpSkillIns(BevUnit attacker, PlayBackSkillEffect data)
    {
        if (ImpSkillConfig.dic.ContainsKey(data.srcSkillImplID) == false)
        {
            Logger.LogError("the ImpSkillConfig not contain the key:" + data.srcSkillImplID);
            return null;
        }
        int triggerImpSkillId = ImpSkillConfig.dic[data.srcSkillImplID].triggerToImpUnitSkillID;
        if (triggerImpSkillId != 0)
        {
            if (ImpSkillConfig.dic.ContainsKey(triggerImpSkillId) == false)
            {
                Logger.LogError("the ImpSkillConfig not contain the key:" + triggerImpSkillId);
                return null;
            }
        }
        else
        {
            triggerImpSkillId = data.srcSkillImplID;
        }
        foreach (UnitSkill skill in attacker.aSkills)
        {
            foreach (ImpUnitSkill impSkill in skill.aImpSkills)
            {
                if (impSkill.aImpSkillCnf.id == triggerImpSkillId)
                {
                    return impSkill;
                }
            }
        }
        return null;
    }

    //战斗胜利
    public void Win()
    {
        // Only units still in the Living state loop the win clip. Dead and pre-death units keep
        // their current animation.
        if (m_FigureUnit.aUnitAttribute.aLifeState == UnitLifeState.Living)
        {
            m_FigureUnit.Play("win", dalmetor.dalmetorAnimator.WrapMode.Loop);
        }
    }

    //受击动画
    public void BeHitAni(int impSkillConfId)
    {
        //移动中
        if (m_FigureUnit.aUnitMove.GetMoveState() != UnitMoveState.EnterBattle)
        {
            // A hit plays an animation only once the unit's move state is EnterBattle. Pre-death
            // units, units under a "stop" buff state and unknown skill ids also play nothing.
            return;
        }
        //预死亡状态不播放动画
        if (m_FigureUnit.GetDeadState())
        {
            return;
        }
        if (!UnitBrainAssist.CheckBuffCanPlayAni(m_FigureUnit, null))
        {
            return;
        }
        if (ImpSkillConfig.dic.ContainsKey(impSkillConfId) == false)
        {
            return;
        }
        // A skill that can't break interrupts only a unit outside a skill. A breaking skill interrupts
        // anything except an ongoing cast.
        if (ImpSkillConfig.dic[impSkillConfId].canBreak == false)
        {
            if (m_FigureUnit.UnitStatus != BevUnit.Status.Normal)
            {
                return;
            }
        }
        else if (m_FigureUnit.UnitStatus == BevUnit.Status.Cast_Skill)
        {
            return;
        }

        // A hit that gets through ends the current skill with Break and then End, and pauses
        // movement. When the single "hit" clip ends, movement resumes and the unit returns to
        // idle.
        if (m_FigureUnit.aPlayingSkill != null)
        {
            m_FigureUnit.aPlayingSkill.Break();
            m_FigureUnit.aPlayingSkill.End();
        }

        m_FigureUnit.aUnitMove.Pause();
        m_FigureUnit.Play("hit", dalmetor.dalmetorAnimator.WrapMode.Once, (animationName) =>
        {
            m_FigureUnit.aUnitMove.Resume();
            m_FigureUnit.Play("idle");
        });
    }

    //buff生成HP点数修改
    public void ChangeHpBuff(int point, ImpUnitSkill attackerImpSkill)
    {
        // Damage-immunity buffs block only negative changes, so buff healing still lands. In
        // replay, buff changes are ignored entirely.
        if (UnitBrainAssist.CheckReceiveHurt(m_FigureUnit, attackerImpSkill.aUnitSkill) == false && point < 0)
            return;
        if (BattleApp.aBattle.IsRePlay())
            return;

        ChangeHp(point);
    }

    //HP点数修改
    public void ChangeHp(int point)
    {
        // The plain overload never shows the popup in critical style.
        ChangeHp(point, false);
    }

    //HP点数修改
    public void ChangeHp(int point, bool isCrt)
    {
        // Zero is a no-op, and healing a dead unit forces both HP and EP to 0. Otherwise HP rises
        // (except in replay) and is capped at aMaxHp after the popup. For example, 90 + 30 with a
        // max of 100 shows "+30" and stores 100.
        if (point >= 0)
        {
            if (point == 0)
                return;

            if (m_FigureUnit.GetDeadState())
            {
                m_FigureUnit.aUnitAttribute.aUnitProp.CurHP = 0;
                m_FigureUnit.aUnitAttribute.aUnitProp.CurEP = 0;
                return;
            }

            if (BattleApp.aBattle.IsRePlay() == false)
                m_FigureUnit.aUnitAttribute.aUnitProp.CurHP += point;
            BattleApp.aBattle.atk2dBattleFrame.ShowText(m_FigureUnit, "+" + point, 1, new Vector3(0.8f, 0.8f, 0.8f), isCrt);

            if (m_FigureUnit.aUnitAttribute.aUnitProp.CurHP > m_FigureUnit.aUnitAttribute.aMaxHp)
            {
                m_FigureUnit.aUnitAttribute.aUnitProp.CurHP = m_FigureUnit.aUnitAttribute.aMaxHp;
            }
        }
        else
        {
            //死亡状态无法修改
            if (m_FigureUnit.GetDeadState())
                return;

            // Damage mirrors BeHurted. The life bar starts from CurHP - point, which is the
            // pre-hit HP because point is negative. The popup shows the negative number, and at 0
            // or below HP is clamped and the death clip and Dead(false) follow.
            if (BattleApp.aBattle.IsRePlay() == false)
            {
                m_FigureUnit.aUnitAttribute.aUnitProp.CurHP += point;
                BattleApp.aBattle.atk2dBattleFrame.ShowLifeBar(m_FigureUnit, (float)m_FigureUnit.aUnitAttribute.aUnitProp.CurHP - point);
            }
            BattleApp.aBattle.atk2dBattleFrame.ShowText(m_FigureUnit, point.ToString(), 0, new Vector3(0.8f, 0.8f, 0.8f), isCrt);

            if (m_FigureUnit.aUnitAttribute.aUnitProp.CurHP <= 0)
            {
                m_FigureUnit.aUnitAttribute.aUnitProp.CurHP = 0;
                PlayDeadAni();
                Dead(false);
            }
        }
    }

    //EP点数修改
    public void ChangeEp(int point)
    {
        // Only gains are handled. EP is cut to an int and clamped to 0 to maxEP from
        // BattleInitConfig entry 0; for example, 95 + 10 with a max of 100 stores 100. The popup
        // still shows the full gain.
        if (point <= 0)
            return;
        BattleApp.aBattle.atk2dBattleFrame.ShowTextEp(m_FigureUnit, "+" + point, 3, new Vector3(0.8f, 0.8f, 0.8f));

        m_FigureUnit.aUnitAttribute.aUnitProp.CurEP += point;
        m_FigureUnit.aUnitAttribute.aUnitProp.CurEP = Mathf.Clamp((int)m_FigureUnit.aUnitAttribute.aUnitProp.CurEP, 0, BattleInitConfig.dic[0].maxEP);
    }

    //自杀
    public void KillSelf()
    {
        // Deals CurHP + 1 damage through the normal death path; for example, 37 HP becomes
        // ChangeHp(-38), which ends at -1 and is clamped to 0. A unit that is already dead is left
        // unchanged.
        ChangeHp(-(int)(m_FigureUnit.aUnitAttribute.aUnitProp.CurHP + 1));
    }

    //增加金钱
    public void AddCoin(int coin)
    {
        // The coin text floats at a fixed offset of (0, 20, -10) from the unit's position, in
        // English text style.
        BattleApp.aBattle.atk2dBattleFrame.ShowText(m_FigureUnit.aPostion + new Vector3(0, 20, -10), "+" + coin, 3, new Vector3(0.6f, 0.6f, 0.6f), LanguageType.English);
    }

    //移动
    public void Move()
    {
        // A unit that cannot move by config or buff, or is in the pre-death state, stays put.
        // Otherwise it chases the target from GetMoveToTarget, and nothing happens if there is
        // none.
        if (UnitBrainAssist.CheckCanMove(m_FigureUnit) == false)
        {
            return;
        }
        //预死亡状态不移动
        if (m_FigureUnit.GetDeadState())
        {
            return;
        }
        BevUnit target = UnitBrainAssist.GetMoveToTarget(m_FigureUnit);
        if (target != null)
        {
            Move(target);
        }
    }

    //移动到目标
    public void Move(BevUnit target)
    {
        if (target == null)
        {
            return;
        }
        m_FigureUnit.aUnitMove.MoveTo(target);
    }

    public void Destroy()
    {
        // Releases the unit reference. Any later call on this brain that touches the unit will
        // fail.
        m_FigureUnit = null;
    }
}
