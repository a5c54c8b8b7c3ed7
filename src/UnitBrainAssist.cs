/*
 * Static helpers that pick attack targets and test buff states for battle units. Target selection
 * runs as a pipeline in GetAttackTargets: pick units by attack target type, keep those within
 * horizontal attack distance of a reference point, choose one by the selector's priority, then
 * expand that one by AOE shape. A target list recorded through SetRecordTargetUIds bypasses the
 * pipeline for exactly one call and is then cleared. The Check methods scan every buff function on
 * a unit and return on the first matching flag, so one buff function is enough to block moving,
 * skills, damage or animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class UnitBrainAssist
{
    /// <summary>
    /// Shared one-shot override. While it is non-null, the next GetAttackTargets call with a
    /// non-null config returns exactly these units and resets it. The units are looked up by UID,
    /// so entries can be null.
    /// </summary>
    static long[] m_TargetUIds;

    public static void SetRecordTargetUIds(long[] targetUIds)
    {
        m_TargetUIds = targetUIds;
    }

    //能否执行普通攻击
    public static bool CanTriggerNormalAttack(BevUnit figureUnit)
    {

        // When several skills are normal attacks, the selector of the last one wins. With none,
        // the null config gives an empty list and false. A pending recorded target list is
        // consumed by this check.
        TargetSelectorConfig atkTargetConf = null;
        foreach (UnitSkill skill in figureUnit.aSkills)
        {
            if (skill.aSkillConf.skillType == (int)SkillType.NormalAttack)
            {
                atkTargetConf = TargetSelectorConfig.dic[skill.aSkillConf.targetSelectorId];
            }
        }

        List<BevUnit> targets = GetAttackTargets(atkTargetConf, figureUnit, figureUnit.aPostion);
        if (targets.Count > 0)
        {
            return true;
        }
        return false;
    }

    //得到移动的目标
    public static BevUnit GetMoveToTarget(BevUnit figureUnit)
    {

        // Picks the living enemy with the smallest vertical gap. Because the test uses <=, a tie
        // goes to the later unit in aBevUnitList. Returns null when no enemy is alive.
        float minYDis = float.MaxValue;
        BevUnit target = null;
        foreach (BevUnit unit in BattleApp.aBattle.aBevUnitList)
        {
            if (unit.GetDeadState())//死亡状态的角色不能处理  isRemoveBev
            {
            }
            else
            {
                if (unit.aUnitAttribute.aUnitLOR == figureUnit.aUnitAttribute.aUnitLOR)
                {
                    continue;
                }
                float yDis = Mathf.Abs(unit.aPostion.y - figureUnit.aPostion.y);
                if (yDis <= minYDis)
                {
                    minYDis = yDis;
                    target = unit;
                }
            }
        }
        return target;
    }

    //just for other scripts if was done
    public static List<BevUnit> GetUnitOfAttTarType(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, ref bool isEnd)
    {
        // Own returns only the owner and sets isEnd, so GetAttackTargets skips the distance,
        // priority and AOE steps. An unknown type gives an empty list. For the other types,
        // GetUnits inverts its side filter when the owner has an attackOwnSide buff.
        List<BevUnit> units = new List<BevUnit>();
        switch ((AttackTargetType)targetSelectorConf.attackTargetType)
        {
            case (AttackTargetType.OppositeSide):
                if (skillOwner.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    units = UnitBrainAssist.GetUnits(UnitLeftOrRight.Right, skillOwner);
                }
                else
                {
                    units = UnitBrainAssist.GetUnits(UnitLeftOrRight.Left, skillOwner);
                }
                break;
            case (AttackTargetType.Own):
                units.Add(skillOwner);
                isEnd = true;
                break;
            case (AttackTargetType.OwnSide):
                units = UnitBrainAssist.GetUnits(skillOwner.aUnitAttribute.aUnitLOR, skillOwner);
                break;
            case (AttackTargetType.All):
                units = UnitBrainAssist.GetUnits(UnitLeftOrRight.Left, skillOwner);
                units.AddRange(UnitBrainAssist.GetUnits(UnitLeftOrRight.Right, skillOwner));
                break;
        }
        return units;
    }

    //just for other scripts if was done

    public static List<BevUnit> GetUnitOfAtkDis(TargetSelectorConfig targetSelectorConf, List<BevUnit> units, Vector2 assignPos, List<BevUnit> exceptTargets)
    {
        // Only the x gap counts. A unit at x 120 is in range of assignPos x 100 when attackDis is
        // at least 20, whatever its y. exceptTargets may be null.
        List<BevUnit> temporyAttackTargets = new List<BevUnit>();
        foreach (BevUnit unit in units)
        {
            if (exceptTargets != null)
            {
                if (exceptTargets.Contains(unit))
                {
                    continue;
                }
            }
            float dis = Math.Abs(assignPos.x - unit.aPostion.x);
            if (dis <= targetSelectorConf.attackDis)
            {
                temporyAttackTargets.Add(unit);
            }
        }
        return temporyAttackTargets;
    }

    //just for other scripts if was done
    public static BevUnit GetUnitOfTarSelPriority(TargetSelectorConfig targetSelectorConf, List<BevUnit> units, Vector2 assignPos)
    {
        //按距离优先级进行排序
        float minYDis = float.MaxValue;
        // Returns null for an empty list or an unknown priority. Farthest and Nearest use full 2D
        // distance, and with strict comparisons the first unit wins a tie.
        float minXDis = 0;
        BevUnit priorityTarget = null;

        switch ((TargetSelectPriorit)targetSelectorConf.targetSelectPriority)
        {
            case (TargetSelectPriorit.Farthest):
                minYDis = float.MinValue;
                foreach (BevUnit unit in units)
                {
                    float yDis = Vector2.Distance(unit.aPostion, assignPos);
                    if (yDis > minYDis)
                    {
                        minYDis = yDis;
                        priorityTarget = unit;
                    }
                }
                break;
            case (TargetSelectPriorit.HpPersecondLow):
                // The low-HP and high-HP picks compare CurHP / aMaxHp, and the first unit wins a
                // tie.
                double minHpPercentage = Int32.MaxValue;
                foreach (BevUnit unit in units)
                {
                    double hpPercentage = unit.aUnitAttribute.aUnitProp.CurHP / unit.aUnitAttribute.aMaxHp;
                    if (hpPercentage < minHpPercentage)
                    {
                        minHpPercentage = hpPercentage;
                        priorityTarget = unit;
                    }
                }
                break;
            case (TargetSelectPriorit.HpPersecondHeight):
                double maxHpPercentage = Int32.MinValue;
                foreach (BevUnit unit in units)
                {
                    double hpPercentage = unit.aUnitAttribute.aUnitProp.CurHP / unit.aUnitAttribute.aMaxHp;
                    if (hpPercentage > maxHpPercentage)
                    {
                        maxHpPercentage = hpPercentage;
                        priorityTarget = unit;
                    }
                }
                break;
            case (TargetSelectPriorit.Nearest):
                foreach (BevUnit unit in units)
                {
                    minXDis = Mathf.Abs(unit.aPostion.x - assignPos.x);
                    float yDis = Vector2.Distance(unit.aPostion, assignPos);
                    if (yDis < minYDis)
                    {
                        minYDis = yDis;
                        priorityTarget = unit;
                    }
                }
                break;
            case (TargetSelectPriorit.Random):
                if (units.Count > 0)
                {
                    // The int overload of Random.Range excludes the upper bound, so index falls in
                    // 0 to Count-1.
                    int index = UnityEngine.Random.Range(0, units.Count);
                    priorityTarget = units[index];
                }
                break;
        }

        return priorityTarget;
    }

    //just for other scripts if was done
    public static List<BevUnit> GetUnitOfAOEType(TargetSelectorConfig targetSelectorConf, BevUnit target, List<BevUnit> units, BevUnit skillOwner)
    {
        // A null primary target, for example when nothing was in range, gives an empty list for
        // every AOE shape.
        List<BevUnit> tmpAttackTargets = new List<BevUnit>();

        if (target == null)
        {
            return tmpAttackTargets;
        }

        switch ((AOEType)targetSelectorConf.AOEType)
        {
            //针对圆形区域技能
            case AOEType.Circle:
                // Circle ignores the passed units and collects units again by attack target type.
                // It then adds, in list order, those within AOERange of the target, up to
                // AOEMaxCount.
                bool isEnd = false;
                units = GetUnitOfAttTarType(targetSelectorConf, skillOwner, ref isEnd);
                foreach (BevUnit unit in units)
                {
                    float dis = Vector2.Distance(unit.aPostion, target.aPostion);
                    if (dis <= targetSelectorConf.AOERange && !tmpAttackTargets.Contains(unit))
                    {
                        tmpAttackTargets.Add(unit);
                        if (tmpAttackTargets.Count >= targetSelectorConf.AOEMaxCount)//限制个数
                        {
                            break;
                        }
                    }
                }

                break;
            //针对单体技能
            case AOEType.Single:
                //只包含目标
                if (target != null)
                {
                    tmpAttackTargets.Add(target);
                }
                break;

            case AOEType.Range:
                // Range builds a rectangle attackDis wide and AOERange tall, centred vertically on
                // the owner. Orientation 0 starts it at the owner's x and extends toward +x; other
                // orientations start it at x - attackDis and end at the owner. For example, with
                // the owner at (100, 50), attackDis 80 and AOERange 40, orientation 0 covers x 100
                // to 180 and y 30 to 70, and other orientations cover x 20 to 100.
                float dir = (int)skillOwner.aUnitAttribute.aUnitOrientation == 0 ? -1 : 1;//方向
                float startX = 0;
                if (dir == -1)
                {
                    startX = skillOwner.aPostion.x;
                }
                else
                {
                    startX = skillOwner.aPostion.x + targetSelectorConf.attackDis * dir * -1;
                }

                float startY = skillOwner.aPostion.y - targetSelectorConf.AOERange / 2;

                float disVisibleY = skillOwner.aPostion.y - targetSelectorConf.AOERange / 2;
                Rect rect = new Rect(startX, disVisibleY, targetSelectorConf.attackDis, targetSelectorConf.AOERange);

                foreach (BevUnit unit in units)
                {
                    if (rect.Contains(unit.aPostion))
                    {
                        // The cap is checked before each add, so at most AOEMaxCount units are
                        // kept. If no unit falls inside the rectangle, the primary target is used
                        // alone.
                        if (tmpAttackTargets.Count >= targetSelectorConf.AOEMaxCount)//限制个数
                        {
                            break;
                        }
                       
                        tmpAttackTargets.Add(unit);
                    }
                }

                if (tmpAttackTargets.Count == 0)
                {
                    tmpAttackTargets.Add(target);
                }


                break;
        }
        return tmpAttackTargets;
    }

    #region Public Method

    //得到攻击的目标
    //just for other scripts if was done
    public static List<BevUnit> GetAttackTargets(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, Vector3 refPos)
    {
        // Same pipeline with no excluded units.
        return GetAttackTargets(targetSelectorConf, skillOwner, refPos, null);
    }

    //得到攻击的目标
    //just for other scripts if was done
    public static List<BevUnit> GetAttackTargets(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, Vector3 refPos, List<BevUnit> exceptTargets)
    {
        //1进攻阵营
        if (targetSelectorConf == null)
        {
            return new List<BevUnit>();
        }

        // The recorded override is checked only after the null-config check, and whichever call
        // comes next consumes it.
        if (m_TargetUIds != null)
        {
            List<BevUnit> result = new List<BevUnit>();
            foreach (long uid in m_TargetUIds)
            {
                result.Add(BattleApp.aBattle.GetBevUnitByUID(uid));
            }

            m_TargetUIds = null;

            return result;
        }

        bool isEnd = false;
        List<BevUnit> units = UnitBrainAssist.GetUnitOfAttTarType(targetSelectorConf, skillOwner, ref isEnd);

        // For the Own type, the owner alone is the result.
        if (isEnd)
        {
            return units;
        }

        //2进攻方式
        units = GetUnitOfAtkDis(targetSelectorConf, units, refPos, exceptTargets);

        //3选择的优先级
        BevUnit priorityTarget = GetUnitOfTarSelPriority(targetSelectorConf, units, refPos);

        //4AOE范围
        List<BevUnit> temporyAttackTargets = GetUnitOfAOEType(targetSelectorConf, priorityTarget, units, skillOwner);

        return temporyAttackTargets;
    }

    #endregion

    //得到主动技能
    public static UnitSkill GetSkill(SkillType skillType, BevUnit unit)
    {
        // Returns the first skill of skillType, or null when the unit has none of that type.
        foreach (UnitSkill skill in unit.aSkills)
        {
            if (skill.aSkillConf.skillType == (int)skillType)
            {
                return skill;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns living units on side lor, in list order. If the attacker has an attackOwnSide buff,
    /// the filter inverts to units not on side lor, excluding the attacker. For example, an
    /// OppositeSide request from a left-side unit with such a buff returns its left-side allies.
    /// </summary>
    public static List<BevUnit> GetUnits(UnitLeftOrRight lor, BevUnit attacker)
    {
        List<BevUnit> units = new List<BevUnit>();
        foreach (BevUnit unit in BattleApp.aBattle.aBevUnitList)
        {
            if (unit.GetDeadState())//死亡状态的角色不能处理  isRemoveBev
            {

            }
            else
            {
                if (CheckAttackReflect(attacker))
                {
                    //反击技能反击自己改变角色阵营顺序
                    if (unit.aUnitAttribute.aUnitLOR == lor)
                    {
                        continue;
                    }
                    if (unit == attacker)
                    {
                        continue;
                    }
                }
                else
                {
                    if (unit.aUnitAttribute.aUnitLOR != lor)
                    {
                        continue;
                    }
                }


                units.Add(unit);
            }
        }
        return units;
    }

    public static bool CheckSkillIsCanTrigger(BevUnit unit, UnitSkill skill)
    {
        // A unit currently held by BattleApp.aBullet cannot trigger a skill, and neither can one
        // under a "stop" state. After that, each buff function must allow the skill's property
        // type: physical skills need usePhysicSkill and magic skills need useMagicSkill. Other
        // property types are not limited by buffs.
        if (BattleApp.aBullet.ContainEntity(unit))
            return false;

        if (CheckBuffCanPlayAni(unit, null) == false)
            return false;

        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
                continue;
            foreach (BuffStateFunction func in buff.aBuffFuncs)
            {
                if (skill.aSkillConf.skillPropType == (int)PublickConst.SkillPropType.PhysicAttack)
                {
                    if (!func.aBuffStateFuncConf.usePhysicSkill)
                        return false;
                }
                else
                {
                    if (skill.aSkillConf.skillPropType == (int)PublickConst.SkillPropType.MagicAttack)
                    {
                        if (!func.aBuffStateFuncConf.useMagicSkill)
                            return false;
                    }
                }
            }
        }
        return true;
    }

    public static bool CheckCanMove(BevUnit unit)
    {
        // The unit config is checked first. After that, any single buff function with canMove
        // false blocks movement.
        if (unit.aFigureUnitCnf.canMove == false)
            return false;

        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
                continue;

            foreach (BuffStateFunction func in buff.aBuffFuncs)
            {
                if (func.aBuffStateFuncConf.canMove == false)
                    return false;
            }
        }

        return true;
    }

    public static bool CheckAttackReflect(BevUnit unit)
    {
        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
                continue;

            foreach (BuffStateFunction func in buff.aBuffFuncs)
            {
                // One buff function with attackOwnSide is enough to invert GetUnits' side filter.
                if (func.aBuffStateFuncConf.attackOwnSide)
                    return true;
            }
        }

        return false;
    }

    public static bool CheckReceiveHurt(BevUnit beAttackUnit, UnitSkill attatcerSkill)
    {
        foreach (Buff buff in beAttackUnit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
                continue;

            foreach (BuffStateFunction func in buff.aBuffFuncs)
            {
                //技能类型判断
                if (attatcerSkill.aSkillConf.skillPropType == (int)PublickConst.SkillPropType.MagicAttack)
                {
                    // Magic skills need receiveMagicHurt on every buff function. Every other
                    // property type is treated as physical and needs receivePhysicHurt.
                    if (func.aBuffStateFuncConf.receiveMagicHurt == false)
                        return false;
                }
                else
                {
                    if (func.aBuffStateFuncConf.receivePhysicHurt == false)
                        return false;
                }

            }
        }

        return true;
    }

    public static bool CheckBuffCanPlayAni(BevUnit unit, BuffStateFunction exceptState)
    {
        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
                continue;

            foreach (BuffStateFunction func in buff.aBuffFuncs)
            {
                // exceptState skips one state function, matched by reference. BeHitAni and
                // CheckSkillIsCanTrigger pass null, so nothing is skipped for them.
                if (func == exceptState)
                    continue;

                if (func.aBuffStateFuncConf.stateAniName == "stop")
                    return false;
            }
        }

        return true;
    }

    public static bool CheckGrowState(BevUnit unit)
    {
        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
                continue;

            foreach (BuffStateFunction func in buff.aBuffFuncs)
            {
                // Returns true as soon as any buff function has a nonzero scale.
                if (func.aBuffStateFuncConf.scale != 0)
                    return true;
            }
        }
        return false;
    }
}
