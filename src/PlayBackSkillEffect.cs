/// <summary>
/// A recorded skill-effect entry that PlayBackMgr passes to ReplayBeHurted. Besides the inherited
/// tick, unit UID and wave, it carries the source unit, its skill impl and buff, both units' HP and
/// EP, the buff IDs and an effect state. Clone copies every field and gives the copy its own
/// buffIDs array, or leaves it null.
/// </summary>
class PlayBackSkillEffect : PlayBackUnitBase
{
    public long srcUID;
    public int srcSkillImplID;
    public double curHP;
    public double curEP;
    public double srcCurHP;
    public double srcCurEP;
    public int srcBuffID;
    public int effectState;
    public int[] buffIDs;

    public PlayBackSkillEffect()
    {

    }

    public override PlayBackEntityBase Clone()
    {
        PlayBackSkillEffect clone = new PlayBackSkillEffect();
        clone.Tick = this.Tick;
        clone.UID = this.UID;
        clone.Wave = this.Wave;
        clone.srcUID = this.srcUID;
        clone.srcSkillImplID = this.srcSkillImplID;
        clone.curHP = this.curHP;
        clone.curEP = this.curEP;
        clone.srcCurHP = this.srcCurHP;
        clone.srcCurEP = this.srcCurEP;
        clone.effectState = this.effectState;
        clone.srcBuffID = this.srcBuffID;
        if (this.buffIDs != null)
        {
            clone.buffIDs = this.buffIDs.Clone() as int[];
        }
        return clone;
    }
}
