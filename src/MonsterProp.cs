/*
 * Models a monster whose stats, grade, star, level and skill levels all come straight from its
 * config entry, with no growth or equipment. ResetProp copies the config stats into a table and
 * sets HP to max and EP to the configured starting value. When the monster dies in battle, it adds
 * its coins and optional drop items to the active battle state and asks the battle frame to
 * refresh and show a chest.
 */
using System.Collections.Generic;
using UnityEngine;

class MonsterProp : UnitProp
{
    int _id;
    Dictionary<PropDef, double> _propDic = new Dictionary<PropDef, double>();
    /// <summary>
    /// Drop items handed in through SetDeadItems. They may stay null, and every use checks for both
    /// null and empty.
    /// </summary>
    List<ItemProp> _itemsOnDead;

    private long _uid;
    private double _curHP;
    private double _curEP;

    public MonsterProp()
    {

    }

    public MonsterProp(int monsterID)
    {
        _id = monsterID;
        ResetProp();
    }
    
    public override long UID
    {
        get
        {
            return _uid;
        }
    }

    public void SetUID(long uid)
    {
        _uid = uid;
    }
    public override int ID { get { return _id; } }
    public MonsterConfig Conf { get { return MonsterConfig.dic.ContainsKey(ID) ? MonsterConfig.dic[ID] : null; } }
    public override int FigureID { get { return (Conf != null ? Conf.figureID : 0); } }
    public override string Name { get { return (Conf != null ? Conf.name : string.Empty); } }
    public override string Icon { get { return (FigureConf != null ? FigureConf.icon : string.Empty); } }
    public override string Desc { get { return (Conf != null ? Conf.desc : string.Empty); } }
    public override int PropType { get { return (Conf != null ? Conf.propType : 0); } }
    public override int RowType { get { return (Conf != null ? Conf.rowType : 0); } }
    public override int MainSkill { get { return (Conf != null ? Conf.mainSkillID : 0); } }
    public override int[] OtherSkill { get { return (Conf != null ? Conf.otherSkillIDs : null); } }
    public override int Grade { get { return (Conf != null ? Conf.grade : 1); } }
    public override int Star { get { return (Conf != null ? Conf.star : 1); } }
    public override int Level { get { return (Conf != null ? Conf.level : 1); } }

    private FigureUnitConfig FigureConf
    {
        get
        {
            return (Conf != null ? FigureUnitConfig.dic[Conf.figureID] : null);
        }
    }

    public override double CurHP
    {
        get { return _curHP; }
        set
        {
            _curHP = value;
        }
    }
    public override double CurEP
    {
        get { return _curEP; }
        set
        {
            _curEP = value;
        }
    }

    public int CoinOnDead
    {
        get { return Conf != null ? Conf.coinOnDead : 0; }
    }

    /// <summary>
    /// Clears the table first, so calling this again does not hit duplicate keys from an earlier
    /// fill. With no config, the table stays empty and HP and EP keep their old values.
    /// </summary>
    public void ResetProp()
    {
        _propDic.Clear();
        if (Conf != null)
        {
            for (int i = 0; i < Conf.propIDs.Length; i++)
            {
                _propDic.Add((PropDef)Conf.propIDs[i], Conf.propValues[i]);
            }
            CurHP = GetProp(PropDef.HP_MAX);
            CurEP = Conf.initialEp;
        }
    }

    public void SetDeadItems(List<ItemProp> items)
    {
        _itemsOnDead = items;
    }

    public override double GetProp(PropDef pt)
    {
        return _propDic.ContainsKey(pt) ? _propDic[pt] : 0;
    }

    /// <summary>
    /// The main skill uses mainSkillLv. Other skills take the level at the same index in
    /// otherSkillLvs. An id not found anywhere gives 0.
    /// </summary>
    public override int GetSkillLv(int skillID)
    {
        if (skillID == MainSkill)
        {
            return Conf.mainSkillLv;
        }

        for (int i = 0; i < OtherSkill.Length; i++)
        {
            if (OtherSkill[i] == skillID)
            {
                return Conf.otherSkillLvs[i];
            }
        }

        return 0;
    }

    public override void OnBattleDead(Vector3 tk2dPos)
    {
        base.OnBattleDead(tk2dPos);

        if (Conf != null)
        {
            BattleState state = App.State.ActivedState as BattleState;
            if (state == null)
            {
                return;
            }
            // Coins and items are added only when the active state is a BattleState. Otherwise the
            // method returns early.
            state.CoinGotten += Conf.coinOnDead;
            if (_itemsOnDead != null && _itemsOnDead.Count > 0)
            {
                state.ItemsGotten.AddRange(_itemsOnDead);
            }

            BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (frame != null)
            {
                frame.RefreshCoinGotten();
                if (_itemsOnDead != null && _itemsOnDead.Count >0 )
                {
                    // Converts the world position to screen pixels, scales it to a 1136×640
                    // reference, and moves the origin to the centre. On a 2272-pixel-wide screen,
                    // x = 1136 becomes 568 and then 0.
                    Vector3 viewPos = BattleApp.aCam.GetMainCamera().WorldToScreenPoint(tk2dPos);
                    viewPos.x *= 1136f / Screen.width;
                    viewPos.y *= 640f / Screen.height;
                    viewPos.x -= 568f;
                    viewPos.y -= 320f;
                    frame.ShowChest(_itemsOnDead, viewPos);
                }
            }
            
        }
    }

    /// <summary>
    /// The clone gets its own drop list holding the same items. ResetProp then rebuilds the stats
    /// from config, so the clone starts at full HP and at the configured EP whenever a config
    /// exists, replacing the 0 set just above.
    /// </summary>
    public override UnitProp Clone()
    {
        MonsterProp monster = new MonsterProp();
        monster._curEP = 0;
        monster._uid = _uid;
        monster._id = _id;
        monster._itemsOnDead = new List<ItemProp>();
        if (_itemsOnDead != null)
        {
            monster._itemsOnDead.AddRange(_itemsOnDead);
        }
        monster.ResetProp();
        return monster;
    }
}
