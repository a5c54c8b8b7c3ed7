/*
 * Gives a summoned figure battle stats tied to its owner UnitProp. The constructor copies the
 * owner's Level, Grade and Star once, while PropType, RowType and every GetProp read the owner
 * live. Later stat changes on the owner therefore show through, but level changes do not.
 */
using System.Collections.Generic;

/// <summary>
/// A figure summoned in battle: it fights with its summoner's stats and level, and with the skills
/// its figure config lists, each at the summoner's level.
/// </summary>
class CallUnitProp : UnitProp
{
    private long _uid;
    private int _figureID;
    private UnitProp _owner;
    private Dictionary<int, int> _skillDic = new Dictionary<int, int>();

    public CallUnitProp(long uid, int figureId, UnitProp ownerProp)
    {
        _uid = uid;
        _figureID = figureId;
        _owner = ownerProp;
        Level = ownerProp.Level;
        Grade = ownerProp.Grade;
        Star = ownerProp.Star;
        foreach (int skillID in FigureConf.skillIds)
        {
            // Every listed skill gets the owner's level, e.g. 12; a skill listed twice keeps one
            // entry.
            _skillDic[skillID] = Level;
        }
    }

    /// <summary>
    /// Reads FigureUnitConfig.dic on each use, so that table must be loaded; an unknown id throws
    /// KeyNotFoundException.
    /// </summary>
    private FigureUnitConfig FigureConf { get { return FigureUnitConfig.dic[_figureID]; } }
    public Dictionary<int, int> SkillDic { get { return _skillDic; } }

    public override long UID { get { return _uid; } }
    public override int ID { get { return _figureID; } }
    public override int FigureID { get { return _figureID; } }
    public override string Name { get { return FigureConf.name; } }
    public override string Icon { get { return FigureConf.icon; } }
    public override string Desc { get { return FigureConf.desc; } }
    public override int PropType { get { return _owner.PropType; } }
    public override int RowType { get { return _owner.RowType; } }
    public override int MainSkill { get { return 0; } }
    public override int[] OtherSkill { get { return FigureConf.skillIds; } }

    public override double GetProp(PropDef pt)
    {
        return _owner.GetProp(pt);
    }

    public override int GetSkillLv(int skillID)
    {
        // Skills outside the figure's list report 0.
        return _skillDic.ContainsKey(skillID) ? _skillDic[skillID] : 0;
    }

    public override UnitProp Clone()
    {
        // Level, Grade, Star and skill levels come fresh from the owner; only HP and EP are
        // copied.
        CallUnitProp unit = new CallUnitProp(_uid, _figureID, _owner);
        unit.CurHP = CurHP;
        unit.CurEP = CurEP;
        return unit;
    }
}
