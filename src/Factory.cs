/*
 * Turns numeric type ids from config records into concrete skill, buff, bullet, trajectory and hit
 * objects, and picks trigger bodies by enum. Buffs and trigger bodies are registered with their
 * BattleApp managers as they are made. Buffs and bullets are also initialized here, so callers
 * receive ready objects. Buff and bullet creation stops once BattleApp.aBattle reports the wave
 * ended. Unknown ids give null for skills, bullets and hits, but fall back to base classes for
 * buffs and trajectories.
 */
using System.Collections.Generic;
using dalmetor;

/// <summary>
/// 工厂类, 用于构建各种逻辑对象
/// </summary>
class Factory
{
	public static ImpUnitSkill CreateImpSkill(UnitSkill unitSkill, 
	                                      	ImpSkillConfig impSkillConf,
	                                      	UnityEngine.Vector2 skillTriggerPos,
	                                      	System.Collections.Generic.List<BevUnit> targets,
	                                      	System.Collections.Generic.List<BevUnit> exceptTargets)
	{
		// Case order does not matter. Ids 2, 5, 6 and 9 are the trigger variants that also take
		// the trigger position and targets, and only 6 takes exceptTargets. Any other id returns
		// null.
		switch (impSkillConf.skillTypeId)
		{
		case 1:
			return new NormalSkill(unitSkill, impSkillConf);
		case 2:
			return new TriggerNormalSkill(unitSkill, impSkillConf, skillTriggerPos, targets);
		case 6:
			return new TriggerSkillShoot(unitSkill, impSkillConf, skillTriggerPos, targets, exceptTargets);
		case 5:
			return new TriggerSkillBuff(unitSkill, impSkillConf, skillTriggerPos, targets);
		case 9:
			return new TriggerRegulationHpEpSkill(unitSkill, impSkillConf, skillTriggerPos, targets);
		case 3:
			return new SkillBuff(unitSkill, impSkillConf);
		case 4:
			return new SkillShoot(unitSkill, impSkillConf);
		case 7:
			return new RegulationHpEpSkill(unitSkill, impSkillConf);
		case 8:
			return new CallUnitSkill(unitSkill, impSkillConf);
		default:
			return null;
		}
	}
	
	public static Buff CreateBuff(BevUnit target,
								  ImpUnitSkill impUnitSkill,
	                              BuffConfig buffConf,
	                              UnityEngine.Vector3 buffPos,
	                              UnityEngine.GameObject attackObj)
	{
		// Once the wave has ended no buff is made, and callers get null.
		if (BattleApp.aBattle.aOneWaveEnd)
		{
			return null;
		}
		
		Buff buff = null;
		switch (buffConf.buffTypeId)
		{
		case 602:
			buff = new LonelyBuff(target, impUnitSkill, buffConf, buffPos);
			break;
		case 603:
			buff = new NormalBuff(target, impUnitSkill, buffConf);
			break;
		case 604:
			buff = new ShootBuff(target, impUnitSkill, buffConf);
			break;
		default:
			buff = new Buff(target, impUnitSkill, buffConf);
			break;
		}
		// Registered before Init, so the manager already holds the buff while it initializes.
		BattleApp.aBuff.AddBuff(buff);
		buff.Init();
		return buff;
	}
	
	/// <summary>
	/// Creates the bullet.
	/// </summary>
	/// <returns>The bullet.</returns>
	/// <param name="target">Target.</param>
	/// <param name="beginPos">初始固定的位置</param>
	/// <param name="targetPos">Target position.</param>
	public static BaseBullet CreateBullet(BevUnit target, 
										  UnityEngine.Vector2 targetPos,
	                                      UnityEngine.Vector2 beginPos,
	                                      BulletConfig bulletConf,
	                                      ImpUnitSkill skill,
	                                      dalmetorAnimator entity)
	{
		if (BattleApp.aBattle.aOneWaveEnd)
		{
			return null;
		}
		
		// A null skill is logged and no bullet is built.
		if (skill == null)
		{	
			UnityEngine.Debug.LogError("ImpUnitSkill is null when CreateBullet");
			return null;
		}

		BaseBullet impBullet = null;
		switch (bulletConf.bulletTypeId)
		{
		case 301:
			impBullet = new NormalBullet(target, targetPos, beginPos, bulletConf, skill);
			break;
		case 302:
			impBullet = new NoPathBullet(target, bulletConf , skill);
			break;
		case 303:
			// Type 303 makes the given entity act as the bullet; it gets no target unit.
			impBullet = new UnitBullet(targetPos, beginPos, bulletConf, skill, entity);
			break;
		case 305:
			impBullet = new LinkLineBullet(target, bulletConf, skill, beginPos);
			break;
		default:
			// An unknown id returns before Init, so no bullet object is left behind.
			return null;
		}
		impBullet.Init();
		
		return impBullet;
	}
	
	public static Trajectory CreateTrajectory(BevUnit target, 
	                                          UnityEngine.Vector2 targetPos, 
	                                          UnityEngine.Vector2 beginPos, 
	                                          TrajectoryConfig trajectryConf)
	{
		Trajectory path = null;
		// Each branch calls Init with the same arguments; an unknown id still yields a plain
		// Trajectory, never null.
		switch (trajectryConf.trajectoryTypeId)
		{
		case 551:
			path = new Line();
			path.Init(target, targetPos, beginPos, trajectryConf);
			return path;
		case 552:
			path = new Parabola();
			path.Init(target, targetPos, beginPos, trajectryConf);
			return path;
		default:
			path = new Trajectory();
			path.Init(target, targetPos, beginPos, trajectryConf);
			return path;
		}
	}
	
	/// <summary>
	/// 创建受击类
	/// </summary>
	/// <returns>The be hit.</returns>
	/// <param name="target">Target.</param>
	public static BeHit CreateBeHit(BevUnit target, BeHitConfig hitConf)
	{
		switch (hitConf.beHitTypeId)
		{
		// Type 0 means no hit reaction; any other id builds a plain BeHit.
		case 0:
			return null;
		default:
			return new BeHit(target, hitConf);
		}
	}
	
	/// <summary>
	/// 由于 buffstate function 可能需要换, 所以用这个工厂统一创建
	/// </summary>
	/// <returns>The buff function.</returns>
	/// <param name="buffFuncConf">Function config.</param>
	public static BuffStateFunction CreateBuffFunction(BuffStateFuncConfig buffFuncConf, Buff buff)
	{
		return new BuffStateFunction(buffFuncConf, buff);
	}
	
	public static SkillHurtTriggerBody CreateTriggerBody(	PathBullet bullet,
															BevUnit target,
	                                      					UnityEngine.Vector3 targetPos, 
	                                      					TriggerBodyType bodyType)
	{
		SkillHurtTriggerBody body = null;
		switch (bodyType)
		{
		case TriggerBodyType.Circle:
			body = new TriggerCircle();
			break;
		case TriggerBodyType.LineX:
			body = new TriggerX();
			break;
		}
		// Init receives the bullet, target and position, then the body joins
		// BattleApp.aTriggerBody, from which PathBullet.OnBomb later removes it.
		body.Init(bullet, target, targetPos);
		BattleApp.aTriggerBody.AddTriggerBody(body);
		return body;
	}
}
