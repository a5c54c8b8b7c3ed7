/*
 * Models a player hero's stats by combining three tables built from config: grade values, per-star
 * growth rates, and bonuses from held equipment. ParseWrap or the id constructor sets the
 * persisted fields, and ResetProp then rebuilds all three tables and fills HP to its maximum.
 * GetProp reads those tables to produce a final stat. The Grade and Star setters rebuild only the
 * tables they affect. Static helpers turn total experience into a level, a progress fraction and
 * the experience still needed, and map grade numbers to colour bands.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

class HeroProp : UnitProp
{
    /// <summary>
    /// Maps equipment id to the total enchant experience held on it. Only equipment in this
    /// dictionary adds bonuses in ResetEquipProp.
    /// </summary>
    private Dictionary<int, int> _equipDic = new Dictionary<int, int>();
    /// <summary>
    /// Maps skill id to its learned level. GetSkillLv reads it for skills that can be upgraded.
    /// </summary>
    private Dictionary<int, int> _skillDic = new Dictionary<int, int>();
    /// <summary>
    /// The three tables below are derived data that ResetProp rebuilds. They are not loaded from a
    /// wrap.
    /// </summary>
    private Dictionary<PropDef, double> _gradePropDic = new Dictionary<PropDef, double>();
    private Dictionary<PropDef, double> _starPropDic = new Dictionary<PropDef, double>();
    private Dictionary<PropDef, double> _equipPropDic = new Dictionary<PropDef, double>();

    //=========持久化数据============
    private long _uid;
    private int _id;
    private int _exp;
    private int _level;
    private int _grade;
    private int _star;
    private double _campHPRate;
    private double _campEPRate;
    //============================

    private double _curHP = 0;
    private double _curEP = 0;

    public HeroProp()
    {

    }
    
    /// <summary>
    /// Builds a fresh hero. _exp is still 0 here, so the level is whatever CalcLevel gives for 0
    /// experience. The star falls back to 1 when the id has no config entry.
    /// </summary>
    public HeroProp(int heroID)
    {
        _id = heroID;
        _grade = 1;
        _star = (Conf != null) ? Conf.initStar : 1;
        _level = CalcLevel(_exp);
        ResetProp();
    }           

    public override long UID
    {
        get { return _uid; }
    }
    public override int ID { get { return _id; } }
    public HeroConfig Conf { get { return HeroConfig.dic.ContainsKey(ID) ? HeroConfig.dic[ID] : null; } }
    public override int FigureID { get { return (Conf != null ? Conf.figureID : 0); } }
    public override string Name { get { return (Conf != null ? Conf.name : string.Empty); } }
    public override string Icon { get { return (FigureConf != null ? FigureConf.icon : string.Empty); } }
    public override string Desc { get { return (Conf != null ? Conf.desc : string.Empty); } }
    public override int PropType { get { return (Conf != null ? Conf.propType : 0); } }
    public override int RowType { get { return (Conf != null ? Conf.rowType : 0); } }
    public override int MainSkill { get { return (Conf != null ? Conf.mainSkillID : 0); } }
    public override int[] OtherSkill { get { return (Conf != null ? Conf.otherSkillIDs : null); } }    
    /// <summary>
    /// Changing the grade rebuilds the grade table and also the equipment table, because the
    /// equipment that counts comes from the new grade's equipIDs.
    /// </summary>
    public override int Grade
    {
        get { return _grade; }
        set
        {
            _grade = value;
            ResetGradeProp();
            ResetEquipProp();
        }
    }
    public override int Star
    {
        get { return _star; }
        set
        {
            _star = value;
            ResetStarProp();
        }
    }
    public override int Level 
    { 
        get { return _level;}
        set
        {
            _level = value;
            ResetStarProp();
        }
    }    
    public override int Exp 
    { 
        get { return _exp; }
        set
        {
            _exp = value;
            _level = CalcLevel(_exp);
        }
    }        
    /// <summary>
    /// ExpCurLv is the experience gained past the current level's threshold. ExpNextLv is the gap
    /// between this level's threshold and the next one, or -1 when no next level exists.
    /// </summary>
    public HeroLevelConfig LvConf { get { return HeroLevelConfig.dic.ContainsKey(Level) ? HeroLevelConfig.dic[Level] : null; } }
    public int ExpCurLv { get { return _exp - (LvConf != null ? LvConf.expRequire : 0); } }
    public int ExpNextLv { get { return HeroLevelConfig.dic.ContainsKey(Level + 1) ? (HeroLevelConfig.dic[Level + 1].expRequire - HeroLevelConfig.dic[Level].expRequire) : -1; } }

    private FigureUnitConfig FigureConf
    {
        get
        {
            return (Conf != null ? FigureUnitConfig.dic[Conf.figureID] : null);
        }
    }

    /// <summary>
    /// Grade is 1-based, so grade 1 reads gradeIDs[0]. StarConf below indexes starIDs by Star in
    /// the same way.
    /// </summary>
    public HeroGradeConfig GradeConf
    {
        get
        {
            if (Conf == null)
            {
                return null;
            }
            int gradeID = Conf.gradeIDs[Grade - 1];
            return HeroGradeConfig.dic.ContainsKey(gradeID) ? HeroGradeConfig.dic[gradeID] : null;
        }
    }

    public HeroStarConfig StarConf
    {
        get
        {
            if (Conf == null)
            {
                return null;
            }
            int starID = Conf.starIDs[Star - 1];
            return HeroStarConfig.dic.ContainsKey(starID) ? HeroStarConfig.dic[starID] : null;
        }
    }    

    public Dictionary<int, int> EquipDic { get { return _equipDic; } }
    public Dictionary<int, int> SkillDic { get { return _skillDic; } }
    public int CampHP
    {
        // The stored rates scale a maximum: CampHP uses this hero's final max HP, and CampEP uses
        // the first battle init entry's maxEP. The result is truncated to int, so a max HP of 1000
        // at rate 0.375 gives 375.
        get { return (int)(GetProp(PropDef.HP_MAX) * _campHPRate); }
    }
    public int CampEP
    {
        get { return (int)(BattleInitConfig.arr[0].maxEP * _campEPRate); }
    }    
    public double CampHPRate { get { return _campHPRate; } }    
    public double CampEPRate { get { return _campEPRate; } }

    public void SetCampHPRate(double rate)
    {
        _campHPRate = rate;
    }

    public void SetCampEPRate(double rate)
    {
        _campEPRate = rate;
    }
    
    public override double CurHP 
    { 
        get { return _curHP; } 
        // Besides storing the value, the setter sends the change to the battle frame when it is
        // active. Setting HP outside battle therefore costs only the frame lookup.
        set
        {
            _curHP = value;
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.UpdateHP(this, true);
            }
        }
    }
    public override double CurEP
    {
        get { return _curEP; }
        set
        {
            _curEP =value;
            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.UpdateEP(this, true);
            }
        }
    }

    public int ATK { get { return 10; } }

    /// <summary>
    /// Does nothing when the id has no config. Otherwise it rebuilds the grade, star and equipment
    /// tables in that order and then sets current HP to the new max HP, which goes through the
    /// CurHP setter.
    /// </summary>
    public void ResetProp() 
    {
        
        if (Conf != null)
        {
            ResetGradeProp();
            ResetStarProp();
            ResetEquipProp();
            CurHP = GetProp(PropDef.HP_MAX);
        }
    }

    private void ResetGradeProp() 
    {
        _gradePropDic.Clear();
        // Pairs propIDs[i] with propValues[i]. Dictionary.Add throws if the same prop id appears
        // twice in one grade config.
        for (int i = 0; i < GradeConf.propIDs.Length; i++)
        {
            _gradePropDic.Add((PropDef)GradeConf.propIDs[i], GradeConf.propValues[i]);
        }    
    }
    private void ResetStarProp() 
    {
        _starPropDic.Clear();
        // The star table stores growth values, keyed by the _GROW prop ids in the config.
        // GetStarProp redirects base stats to these keys.
        for (int i = 0; i < StarConf.propIDs.Length; i++)
        {
            _starPropDic.Add((PropDef)StarConf.propIDs[i], StarConf.propGrows[i]);
        }
    }
    /// <summary>
    /// Only equipment that is both listed for the current grade and present in _equipDic counts.
    /// Each prop value is its base plus level times the enchant value, and values for the same prop
    /// add up across items. For example, base 20, enchant 5 and level 2 gives 30.
    /// </summary>
    private void ResetEquipProp() 
    {
        _equipPropDic.Clear();
        if (GradeConf != null)
        {
            for (int i = 0; i < GradeConf.equipIDs.Length; i++)
            {
                int equipID = GradeConf.equipIDs[i];
                if (_equipDic.ContainsKey(equipID))
                {
                    EquipConfig equipConf = EquipConfig.dic[equipID];
                    int equipLv = GetEquipLv(equipID);
                    for (int j = 0; j < equipConf.propIDs.Length; j++)
                    {
                        double propValue = equipConf.propValues[j];
                        if (equipLv > 0)
                        {
                            propValue += equipLv * equipConf.enchantValues[j];
                        }
                        if (_equipPropDic.ContainsKey((PropDef)equipConf.propIDs[j]))
                        {
                            _equipPropDic[(PropDef)equipConf.propIDs[j]] += propValue;
                        }
                        else
                        {
                            _equipPropDic.Add((PropDef)equipConf.propIDs[j], propValue);
                        }
                    }
                }
            }
        }
    }

    public void SetUID(long uid)
    {
        _uid = uid;
    }
    
    /// <summary>
    /// Loads persisted state. The level is derived again from exp. equipIDs/equipExps and
    /// skillIDs/skillLvs are paired by index. ResetProp runs last so the derived tables and HP
    /// match the loaded grade, star and equipment.
    /// </summary>
    public void ParseWrap(HeroWrap wrap)
    {
        _uid = wrap.uid;
        _id = wrap.hero_id;
        _exp = wrap.hero_exp;
        _grade = wrap.grade;
        _star = wrap.star;

        _level = CalcLevel(_exp);

        _equipDic.Clear();
        for (int i = 0; i < wrap.equipIDs.Length; i++)
        {
            _equipDic.Add(wrap.equipIDs[i], wrap.equipExps[i]);
        }

        _skillDic.Clear();
        for (int i = 0; i < wrap.skillIDs.Length; i++)
        {
            _skillDic.Add(wrap.skillIDs[i], wrap.skillLvs[i]);
        }
        _campEPRate = wrap.campEP;
        _campHPRate = wrap.campHP;
        ResetProp();
    }

    public override double GetProp(PropDef pt)
    {
        return GetProp(pt, true);
    }

    public double GetGradeProp(PropDef pt)
    {
        return _gradePropDic.ContainsKey(pt) ? _gradePropDic[pt] : 0;
    }

    /// <summary>
    /// Base stats have no star entry of their own, so each one is looked up under its matching
    /// growth key. Any other prop is looked up under its own key, and a missing entry gives 0.
    /// </summary>
    public double GetStarProp(PropDef pt)
    {
        switch (pt)
        {
            case PropDef.HP_MAX:
                return _starPropDic.ContainsKey(PropDef.HP_MAX_GROW) ? _starPropDic[PropDef.HP_MAX_GROW] : 0;
            case PropDef.ATK_PHY:
                return _starPropDic.ContainsKey(PropDef.ATK_PHY_GROW) ? _starPropDic[PropDef.ATK_PHY_GROW] : 0;
            case PropDef.ATK_MAG:
                return _starPropDic.ContainsKey(PropDef.ATK_MAG_GROW) ? _starPropDic[PropDef.ATK_MAG_GROW] : 0;
            case PropDef.DEF_PHY:
                return _starPropDic.ContainsKey(PropDef.DEF_PHY_GROW) ? _starPropDic[PropDef.DEF_PHY_GROW] : 0;
            case PropDef.DEF_MAG:
                return _starPropDic.ContainsKey(PropDef.DEF_MAG_GROW) ? _starPropDic[PropDef.DEF_MAG_GROW] : 0;
            case PropDef.CRT_PHY:
                return _starPropDic.ContainsKey(PropDef.CRT_PHY_GROW) ? _starPropDic[PropDef.CRT_PHY_GROW] : 0;
            case PropDef.CRT_MAG:
                return _starPropDic.ContainsKey(PropDef.CRT_MAG_GROW) ? _starPropDic[PropDef.CRT_MAG_GROW] : 0;
            default:
                return _starPropDic.ContainsKey(pt) ? _starPropDic[pt] : 0;
        }        
    }

    public int GetEquipCount()
    {
        return _equipDic.Count;
    }

    /// <summary>
    /// Base stats are grade + growth × (Level - 1) + equipment. For example, grade 100, growth 12,
    /// level 5 and equipment 30 give 100 + 48 + 30 = 178. Secondary stats leave out growth, and
    /// growth props return their star value only. Any other prop gives 0. Passing false for
    /// containsEquip leaves out the equipment part.
    /// </summary>
    public double GetProp(PropDef pt, bool containsEquip)
    {
        switch (pt)
        {
            case PropDef.HP_MAX:
            case PropDef.ATK_PHY:
            case PropDef.ATK_MAG:
            case PropDef.DEF_PHY:
            case PropDef.DEF_MAG:
            case PropDef.CRT_PHY:
            case PropDef.CRT_MAG:
                return GetGradeProp(pt) + GetStarProp(pt) * (Level - 1) + (containsEquip ? GetEquipProp(pt) : 0);
            case PropDef.HP_RES:
            case PropDef.EP_RES:
            case PropDef.DOG:            
            case PropDef.NEG_PHY:
            case PropDef.NEG_MAG:
            case PropDef.VAM:
            case PropDef.HP_HEAL:
            case PropDef.EP_HEAL:
                return GetGradeProp(pt) + (containsEquip ? GetEquipProp(pt) : 0);
            case PropDef.HP_MAX_GROW:
            case PropDef.ATK_PHY_GROW:
            case PropDef.ATK_MAG_GROW:
            case PropDef.DEF_PHY_GROW:
            case PropDef.DEF_MAG_GROW:
            case PropDef.CRT_PHY_GROW:
            case PropDef.CRT_MAG_GROW:
                return GetStarProp(pt);
        }

        return 0;
    }
    
    public double GetEquipProp(PropDef pt)
    {
        return _equipPropDic.ContainsKey(pt) ? _equipPropDic[pt] : 0;
    }

    /// <summary>
    /// Returns 0 for a skill id with no config. A skill marked noUpgrade takes the hero's level.
    /// Any other skill uses its stored level, or 0 if it was never learned.
    /// </summary>
    public override int GetSkillLv(int skillID)
    {
        SkillConfig skillConf = SkillConfig.dic.ContainsKey(skillID) ? SkillConfig.dic[skillID] : null;
        if (skillConf == null)
        {
            return 0;
        }

        if (skillConf.noUpgrade)
        {
            return Level;
        }

        return SkillDic.ContainsKey(skillID) ? SkillDic[skillID] : 0;
    }

    /// <summary>
    /// Returns -1 when the equipment is not held, which keeps it apart from a held item at level 0.
    /// </summary>
    public int GetEquipLv(int equipID)
    {
        if (!_equipDic.ContainsKey(equipID))
        {
            return -1;
        }

        EquipConfig conf = EquipConfig.dic[equipID];
        int totalExp = _equipDic[equipID];
        int lv = 0;
        // Thresholds are taken in order and spent from the remaining exp; the first one that cannot
        // be met ends the count. For example, exp 25 with [10, 20, 5] gives level 1.
        for (int i = 0; i < conf.enchantExps.Length; i++)
        {
            if (totalExp >= conf.enchantExps[i])
            {
                lv++;
                totalExp -= conf.enchantExps[i];
            }
            else
            {
                break;
            }
        }

        return lv;      
    }

    /// <summary>
    /// True as soon as any held item has less experience than the sum of all its enchant
    /// thresholds. With no equipment held, the loop never runs and the result is false.
    /// </summary>
    public bool HasEquipCanEnhance()
    {
        foreach (int equipID in _equipDic.Keys)
        {
            int exp = _equipDic[equipID];
            EquipConfig equipConf = EquipConfig.dic[equipID];
            int maxExp = GetTotoalExp(equipConf.enchantExps);
            if (maxExp - exp> 0)
            {
                return true;
            }
        }

        return false;
    }

    private int GetTotoalExp(int[] expDatas)
    {
        int totol = 0;
        foreach (int exp in expDatas)
        {
            totol += exp;
        }

        return totol;
    }

    /// <summary>
    /// CurHP is set through its setter first, using this hero's max HP, so the clone starts at full
    /// HP with EP at 0. The derived tables are carried over through SysUtil.CloneDictionary rather
    /// than rebuilt with ResetProp.
    /// </summary>
    public override UnitProp Clone()
    {
        HeroProp hero = new HeroProp();
        hero.CurHP = GetProp(PropDef.HP_MAX);
        hero._curEP = 0;
        hero._uid = _uid;
        hero._id = _id;
        hero._exp = _exp;
        hero._level = _level;
        hero._grade = _grade;
        hero._star = _star;
        hero._equipDic = SysUtil.CloneDictionary<int, int>(_equipDic);
        hero._skillDic = SysUtil.CloneDictionary<int, int>(_skillDic);
        hero._campHPRate = _campHPRate;
        hero._campEPRate = _campEPRate;
        hero._gradePropDic = SysUtil.CloneDictionary<PropDef, double>(_gradePropDic);
        hero._starPropDic = SysUtil.CloneDictionary<PropDef, double>(_starPropDic);
        hero._equipPropDic = SysUtil.CloneDictionary<PropDef, double>(_equipPropDic);
        return hero;
    }

    /// <summary>
    /// Walks the level table in order, taking the id of each entry whose threshold has been
    /// reached, and stops at the first one that has not. With thresholds 0, 100 and 250 for ids 1,
    /// 2 and 3, exp 180 gives level 2. Below every threshold the result stays 1.
    /// </summary>
    public static int CalcLevel(int totalExp)
    {
        int curLv = 1;
        for (int i = 0; i < HeroLevelConfig.arr.Count; i++)
        {
            if (totalExp < HeroLevelConfig.arr[i].expRequire)
            {
                break;
            }
            curLv = HeroLevelConfig.arr[i].id;
        }

        return curLv;
    }

    /// <summary>
    /// A level equal to the table's entry count is treated as the last level and returns 1.
    /// Otherwise, with thresholds 100 and 250, exp 180 gives 80 / 150 ≈ 0.53.
    /// </summary>
    public static float CalcExpRate(int totalExp)
    {
        int curLevel = CalcLevel(totalExp);
        if (curLevel == HeroLevelConfig.arr.Count)
        {
            return 1;
        }

        HeroLevelConfig curHlvConf = HeroLevelConfig.dic[curLevel];
        HeroLevelConfig nextHlvConf = HeroLevelConfig.dic[curLevel + 1];

        return (float)(totalExp - curHlvConf.expRequire) / (float)(nextHlvConf.expRequire - curHlvConf.expRequire);
    }

    /// <summary>
    /// Returns -1 at the last level. Otherwise, with the next threshold at 250, exp 180 gives 70.
    /// </summary>
    public static int CalcExpToLvUP(int totalExp)
    {
        int curLevel = CalcLevel(totalExp);
        if (curLevel == HeroLevelConfig.arr.Count)
        {
            return -1;
        }

        HeroLevelConfig nextHlvConf = HeroLevelConfig.dic[curLevel + 1];

        return nextHlvConf.expRequire - totalExp;
    }

    /// <summary>
    /// Searches grade configs from the current grade upward and returns the 1-based grade of the
    /// first one listing the skill. Grades below the current one are not searched, and -1 means no
    /// grade from here up has the skill.
    /// </summary>
    public int GetSkillReqGrade(int skillID)
    {
        for (int i = Grade - 1; i < Conf.gradeIDs.Length; i++)
        {
            HeroGradeConfig conf = HeroGradeConfig.dic[Conf.gradeIDs[i]];
            for (int j = 0; j < conf.skillIDs.Length; j++)
            {
                if (conf.skillIDs[j] == skillID)
                {
                    return i + 1;
                }
            }
        }

        return -1;
    }

    public void LogHeroProps()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Name + ID + "\n");
        // Casts each integer from 4 through 16 to PropDef and logs its final value next to the
        // grade, growth-times-level and equipment parts. Debug.LogError is used for the output.
        for (int type = 4; type < 17; type ++)
        {
            PropDef propType = (PropDef)type;
            double gradeValue = GetGradeProp(propType);
            double starValue = GetStarProp(propType) * (Level - 1);
            double equipValue = GetEquipProp(propType);
            stringBuilder.Append(propType.ToString() + ":" + GetProp(propType, true) + " gradeValue:" + gradeValue + " starValue:" + starValue + " equipValue:" + equipValue + "\n");
        }

        Debug.LogError(stringBuilder.ToString());
    }

    static string[] s_gradeColor = new string[]
    {
        "[ffffff]",
        "[b4d232]",
        "[50e6ff]",
        "[d95fe3]"
    };

    /// <summary>
    /// Grades fall into four bands: 1, 2–3, 4–6 and 7–10, which pick entries 0 to 3. Any grade
    /// outside 1–10 gives an empty string. GetHeroColorStringByGrade uses the same bands.
    /// </summary>
    public static string GetHeroColorByGrade(int grade)
    {
        if (grade == 1)
        {
            return s_gradeColor[0];
        }
        else if (grade > 1 && grade <= 3)
        {
            return s_gradeColor[1];
        }
        else if (grade > 3 && grade <= 6)
        {
            return s_gradeColor[2];
        }
        else if (grade > 6 && grade <= 10)
        {
            return s_gradeColor[3];
        }

        return string.Empty;
    }

    static string[] s_gradeColorString = new string[]
    {
        "白色",
        "绿色",
        "蓝色",
        "紫色"
    };

    public static string GetHeroColorStringByGrade(int grade)
    {
        if (grade == 1)
        {
            return s_gradeColorString[0];
        }
        else if (grade > 1 && grade <= 3)
        {
            return s_gradeColorString[1];
        }
        else if (grade > 3 && grade <= 6)
        {
            return s_gradeColorString[2];
        }
        else if (grade > 6 && grade <= 10)
        {
            return s_gradeColorString[3];
        }

        return string.Empty;
    }

    /// <summary>
    /// Gives the position within a grade's band, counting from 0. For example, grade 5 is in band
    /// 4–6 and gives 1, and grade 10 gives 3. Grades outside 1–10 give 0.
    /// </summary>
    public static int GetSubGrade(int grade)
    {
        if (grade == 1)
        {
            return 0;
        }
        else if (grade > 1 && grade <= 3)
        {
            return grade - 2;
        }
        else if (grade > 3 && grade <= 6)
        {
            return grade - 4;
        }
        else if (grade > 6 && grade <= 10)
        {
            return grade - 7;
        }

        return 0;
    }
}
