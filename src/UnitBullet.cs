using UnityEngine;
using dalmetor;

/// <summary>
/// Unit bullet, add more to PathBullet, 
/// </summary>
class UnitBullet : PathBullet
{
	/// <summary>
	/// The target is always null here, so the last trajectory never locks onto a unit.
	/// </summary>
	public UnitBullet(Vector2 targetPos,
	                  Vector2 beginPos, 
	                  BulletConfig bulletConf, 
	                  ImpUnitSkill skill, 
	                  dalmetorAnimator bulletEntity) : base(null, targetPos, beginPos, bulletConf, skill)
	{
		// The entity that the base constructor created is destroyed and replaced by the animator
		// passed in.
		GameObject.Destroy(m_BulletEntity.aObj);
		m_BulletEntity = null;
		m_BulletEntity = bulletEntity;
		
		// forbid shadow
		if (bulletEntity is BevUnit)
		{
			BevUnit unit = bulletEntity as BevUnit;
			unit.aForbidShadowY = m_BulletConf.forbidShadowY;
		}
	}
	
	/// <summary>
	/// 爆炸, 当然, Unit 是永远不会直接爆炸, 因为它是由技能相关信息创建出来的, 不断循环使用
	/// </summary>
	public override void OnBomb()
	{
		if (m_BulletEntity is BevUnit)
		{
			BevUnit unit = m_BulletEntity as BevUnit;
			unit.aForbidShadowY = false;
		}
		
		base.OnBomb();
	}
	
	/// <summary>
	/// This is empty on purpose, so the borrowed entity and its trajectory are not torn down here.
	/// </summary>
	public override void Destroy() {
	}
}
