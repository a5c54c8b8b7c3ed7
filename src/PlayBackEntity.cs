/*
 * Defines replay records, each stamped with a Tick: battle creation, next wave, unit moves and PVP
 * or PVE skill casts. Each record type implements Clone to return a copy built field by field, and
 * SortByTick orders a record list for playback.
 */
using System.Collections.Generic;
using UnityEngine;

abstract class PlayBackEntityBase
{
    public long Tick;
    protected PlayBackEntityBase() { }
    public abstract PlayBackEntityBase Clone();
    /// <summary>
    /// Comparison for List.Sort that puts earlier ticks first. On equal ticks, two
    /// PlayBackSkillEffect records are ordered by curHP, highest first, with the difference cast to
    /// int; every other tie returns 0.
    /// </summary>
    public static int SortByTick(PlayBackEntityBase e1, PlayBackEntityBase e2)
    {

        if (e1.Tick > e2.Tick) return 1;
        if (e1.Tick < e2.Tick) return -1;
        if (e1 is PlayBackSkillEffect)
        {
            var es1 = e1 as PlayBackSkillEffect;
            var es2 = e2 as PlayBackSkillEffect;
            if (es1 != null && es2 != null)
            {
                return (int)(es2.curHP - es1.curHP);
            }
        }
        return 0;
    }
}

class PlayBackNextWave : PlayBackEntityBase
{
    public override PlayBackEntityBase Clone()
    {
        return new PlayBackNextWave
        {
            Tick = Tick,
        };
    }
}

class PlayBackCreateBattle : PlayBackEntityBase
{
    public bool IsPVP;
    public bool IsPVPReplay;
    public int PVEID;
    public List<HeroProp> Heros;
    public List<HeroProp> enemies;
    public override PlayBackEntityBase Clone()
    {
        // Lists in the copy are always new; null source lists become empty ones, and each HeroProp
        // is cloned rather than shared.
        var r = new PlayBackCreateBattle
        {
            Tick = Tick,
            IsPVP = IsPVP,
            IsPVPReplay = IsPVPReplay,
            PVEID = PVEID,
            Heros = new List<HeroProp>(),
            enemies = new List<HeroProp>(),
        };
        if (Heros != null)
            foreach (var item in Heros)
            {
                r.Heros.Add(item.Clone() as HeroProp);
            }
        if (enemies != null)
            foreach (var item in enemies)
            {
                r.enemies.Add(item.Clone() as HeroProp);
            }
        return r;
    }
}

abstract class PlayBackUnitBase : PlayBackEntityBase
{
    /// <summary>
    /// Unit records carry these two fields on top of Tick, and every subclass copies both in Clone.
    /// </summary>
    public long UID;
    public int Wave;
}

class PlayBackMove : PlayBackUnitBase
{
    public long TargetUID;

    public override PlayBackEntityBase Clone()
    {
        return new PlayBackMove
        {
            Tick = Tick,
            UID = UID,
            Wave = Wave,
            TargetUID = TargetUID,
        };
    }
}

class PlayBackPVPSkill : PlayBackUnitBase
{
    public long[] TargetList;
    public int SkillID;
    public int[] ImplIDs;


    public override PlayBackEntityBase Clone()
    {
        var r = new PlayBackPVPSkill
        {
            Tick = Tick,
            UID = UID,
            Wave = Wave,
            SkillID = SkillID,
        };
        // Array.Clone gives a new array holding the same values, so editing the copy leaves the
        // source unchanged; null arrays stay null.
        if (ImplIDs != null)
            r.ImplIDs = ImplIDs.Clone() as int[];
        if (TargetList != null)
            r.TargetList = TargetList.Clone() as long[];
        return r;
    }
}

class PlayBackPVESkill : PlayBackUnitBase
{
    public long[] TargetList;
    public int SkillID;
    public int[] ImplIDs;
    /// <summary>
    /// Copied with the other fields in Clone.
    /// </summary>
    public float RandomValue;

    public override PlayBackEntityBase Clone()
    {
        var r = new PlayBackPVESkill
        {
            Tick = Tick,
            UID = UID,
            Wave = Wave,
            SkillID = SkillID,
            RandomValue = RandomValue,
        };
        if (ImplIDs != null)
            r.ImplIDs = ImplIDs.Clone() as int[];
        if (TargetList != null)
            r.TargetList = TargetList.Clone() as long[];
        return r;
    }
}
