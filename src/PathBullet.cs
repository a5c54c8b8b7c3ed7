using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bullet that flies along the trajectories listed in its config, one at a time, and owns the
/// damage zones it creates.
/// </summary>
class PathBullet : BaseBullet 
{
	/// <summary>
	/// 项最初的起始位置, 可能对抛物线轨迹的起始点不起作用
	/// </summary>
	private Vector2 m_OriBeginPos; 
	
	/// <summary>
	/// 项最初的目标位置, 可能对抛物线轨迹的终点不起作用
	/// </summary>
	private Vector2 m_TargetPos;

	/// <summary>
	/// 本子弹所有的轨迹
	/// </summary>
	private Trajectory[] m_Trajectorys;
	
	/// <summary>
	/// 目前使用的轨迹索引, 多轨迹情况使用
	/// </summary>
	private int m_CurTraIdx;

	/// <summary>
	/// 目前使用的轨迹
	/// </summary>
	/// <value>A current tra.</value>
	public Trajectory aCurTra
	{
		// The slots of earlier stages keep their trajectories until Destroy releases them.
		get { return m_Trajectorys[m_CurTraIdx]; }
	}

	/// <summary>
	/// 当前使用的轨迹索引, 因为多轨迹情况外部可能需要用到
	/// </summary>
	/// <value>The index of the a current tra.</value>
	public int aCurTraIdx
	{
		get { return m_CurTraIdx; }
	}
	
	/// <summary>
	/// 伤害区域, 每个子弹最后一条路径就是目标点
	/// </summary>
	private SkillHurtTriggerBody[] m_TriggerBodys;
	
	public PathBullet(BevUnit target, 
	                  Vector2 targetPos, 
	                  Vector2 beginPos, 
	                  BulletConfig bulletConf, 
	                  ImpUnitSkill skill) : base(target, bulletConf, skill)
	{
		m_OriBeginPos = beginPos;
		m_TargetPos = targetPos;
		m_CurTraIdx = 0;
	}
	
	public override void Init()
	{
		// Both the trajectory and the damage zones must exist before base.Init runs.
		CreateTrajectory(m_TargetPos, m_OriBeginPos);
		CreateTriggerBody(m_TargetPos);
		
		base.Init();
	}
	
	public override void Destroy()
	{
		// Base teardown runs first, then the trajectories of every stage reached. Slots of stages
		// not reached are null, so they are skipped.
		base.Destroy();
		
		if (m_Trajectorys != null)
		{
			foreach(Trajectory tra in m_Trajectorys)
			{
				if (tra == null)
				{
					continue;
				}
				
				tra.DeInit();
			}
			
			m_Trajectorys = null;
		}
	}
	
	/// <summary>
	/// 每帧拉动子弹飞行
	/// </summary>
	public override void UpdateEx()
	{
		m_Trajectorys[m_CurTraIdx].UpdateEx();
	}
	
	public bool IsLastTrajectory()
	{
		// With a single configured trajectory, this is true from the start.
		if (m_CurTraIdx == m_Trajectorys.Length - 1)
		{
			return true;
		}
		
		return false;
	}
	
	public void IntoNextTrajectory(Vector2 beginPos)
	{
		// This throws if it is called when IsLastTrajectory is already true.
		m_CurTraIdx++;
		TrajectoryConfig tcon = TrajectoryConfig.dic[m_BulletConf.trajectoryIds[m_CurTraIdx]];
		Vector2 pos = MathUtil.GetVec2(tcon.targetPosOffset);
		// The new stage starts where the previous stage stopped; InstallBullet adds the stage's
		// targetPosOffset (mirrored for the facing) to its end point.
		CreateTrajectory(beginPos, beginPos);
	}
	
	/// <summary>
	/// 子弹自身判断爆炸, 制动判断爆炸情况使用
	/// </summary>
	public override void OnBomb()
	{
		// The bullet leaves the manager before its zones are released. m_TriggerBodys is null
		// after a first call, so a second call would throw in the loop.
		BattleApp.aBullet.RemoveBullet(this);
		
		// remove self trigger object
		foreach(SkillHurtTriggerBody tri in m_TriggerBodys)
		{
			if (tri == null)
			{
				continue;
			}
			
			tri.DeInit();
			BattleApp.aTriggerBody.Remove(tri);
		}
		
		m_TriggerBodys = null;
	}
	
	/// <summary>
	/// 创建出路径
	/// </summary>
	/// <param name="targetPos">Target position.</param>
	/// <param name="beginPos">Begin position.</param>
	private void CreateTrajectory(Vector2 targetPos, Vector2 beginPos)
	{
		// The array is made for the first stage; later stages keep the earlier ones for Destroy.
		if (m_Trajectorys == null)
		{
			m_Trajectorys = new Trajectory[m_BulletConf.trajectoryIds.Length];
		}
		// Only the last stage is given the unit to lock onto. Earlier stages fly to a position
		// only.
		BevUnit target = IsLastTrajectory() == true ? m_UnitTarget : null;
		targetPos = (target == null) ? targetPos : targetPos;
		// The config lookup is checked before the direct dictionary index on the next line.
		OtherUtil.CheckCollectionContain(TrajectoryConfig.dic, m_BulletConf.trajectoryIds[m_CurTraIdx]);
		m_Trajectorys[m_CurTraIdx] = Factory.CreateTrajectory(target, targetPos, beginPos, TrajectoryConfig.dic[m_BulletConf.trajectoryIds[m_CurTraIdx]]);
		m_Trajectorys[m_CurTraIdx].InstallBullet(this);
	}
	
	/// <summary>
	/// 创建出该发子弹相关的伤害区域, 有些类型的子弹可能在path中对伤害区域进行管理
	/// </summary>
	private void CreateTriggerBody(Vector2 targetPos)
	{
		BevUnit target = null;
		Vector3 targetPos3 = Vector3.zero;
		switch(m_BulletConf.bulletTargetType)
		{
		// The zone follows the locked unit and its position is left at zero.
		case (int)TrajectoryTargetType.LockTarget:
			target = m_UnitTarget;
			m_TriggerBodys = new SkillHurtTriggerBody[1];
			m_TriggerBodys[0] = Factory.CreateTriggerBody(this, target, targetPos3, TriggerBodyType.Circle);
			break;
		// Here the zone sits at a fixed point with no unit.
		case (int)TrajectoryTargetType.FireTargetPos:
			targetPos3 = targetPos;
			m_TriggerBodys = new SkillHurtTriggerBody[1];
			m_TriggerBodys[0] = Factory.CreateTriggerBody(this, target, targetPos3, TriggerBodyType.Circle);
			break;
		case (int)TrajectoryTargetType.Direction:
			// An advance bullet gets one LineX zone for each unit the selector returns. If the
			// selector finds no units, the array is empty and the bullet deals no hits.
			if (m_BulletConf.isAdvanceBullet)
			{
				OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_BulletConf.targetSelectorId);
				// Targets are picked around the bullet's current position, so aEntity must already
				// exist.
				List<BevUnit> targetUnits = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_BulletConf.targetSelectorId], m_ImpUnitSkill.aUnitSkill.aSkillOwner, aEntity.aPostion);
				m_TriggerBodys = new SkillHurtTriggerBody[targetUnits.Count];
				for(int i = 0; i < targetUnits.Count; ++i)
				{
					m_TriggerBodys[i] = Factory.CreateTriggerBody(this, targetUnits[i], targetPos3, TriggerBodyType.LineX);
				}
				
				return;
			}
			
			m_TriggerBodys = new SkillHurtTriggerBody[1];
			// A unit target takes priority. Only when there is none is the fixed position used.
			if (m_UnitTarget != null)
			{
				target = m_UnitTarget;
			}
			else
			{
				targetPos3 = targetPos;
			}
			m_TriggerBodys[0] = Factory.CreateTriggerBody(this, target, targetPos3, TriggerBodyType.LineX);
			break;
		}
	}
}
