/*
 * Path bullet that, on impact, calls Destroy and then the base bomb behaviour.
 */
using UnityEngine;


internal class NormalBullet : PathBullet
{
	public const int TypeId = 301; 
	
    public NormalBullet(
        BevUnit target,
        Vector2 targetPos,
        Vector2 beginPos,
        BulletConfig bulletConf,
        ImpUnitSkill skill)
        : base(target, targetPos, beginPos, bulletConf, skill)
    {
    }

    public override void OnBomb()
    {
        Destroy();
        base.OnBomb();
    }
}
