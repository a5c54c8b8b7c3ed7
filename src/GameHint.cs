/// <summary>
/// Hints that GameHintManager stores and hands to listeners. The base class records a type and a
/// Stackable flag; its constructor sets only the type, so Stackable stays false unless a subclass
/// sets it. Each of the five subclasses passes a fixed HintType and sets Stackable to true. They
/// carry a hero id, a hero and equipment pair, or a task id, which the manager's lookup and removal
/// methods match against.
/// </summary>
public class GameHint
{
	protected HintType m_type;
	protected bool m_stackable;

	public GameHint(HintType type)
	{
		m_type = type;
	}

	public HintType Type
	{
		get
		{
			return m_type;
		}
	}

	public bool Stackable
	{
		get
		{
			return m_stackable;
		}
	}
}

public class CanEquipHint : GameHint
{
	private int m_heroID;
	private int m_equipID;

	public CanEquipHint(int heroID, int equipID)
		: base(HintType.CanEquip)
	{
		m_heroID = heroID;
		m_equipID = equipID;
		m_stackable = true;
	}

	public int HeroID
	{
		get
		{
			return m_heroID;
		}
	}

	public int EquipID
	{
		get
		{
			return m_equipID;
		}
	}
}

public class CanGradeUp : GameHint
{
	private int m_heroID;

	public CanGradeUp(int heroID)
		: base(HintType.CanUpgradeUp)
	{
		m_heroID = heroID;
		m_stackable = true;
	}

	public int HeroID
	{
		get
		{
			return m_heroID;
		}
	}
}

public class CanStarUp : GameHint
{
	private int m_heroID;

	public CanStarUp(int heroID)
		: base(HintType.CanStarUp)
	{
		m_heroID = heroID;
		m_stackable = true;
	}

	public int HeroID
	{
		get
		{
			return m_heroID;
		}
	}
}

public class ActivityFinishHint : GameHint
{
	private int m_taskID;

	public ActivityFinishHint(int taskID)
		: base(HintType.Activity)
	{
		m_taskID = taskID;
		m_stackable = true;
	}

	public int TaskID
	{
		get
		{
			return m_taskID;
		}
	}
}

public class MissionFinishHint : GameHint
{
	private int m_taskID;

	public MissionFinishHint(int taskID)
		: base(HintType.FinishMission)
	{
		m_taskID = taskID;
		m_stackable = true;
	}

	public int TaskID
	{
		get
		{
			return m_taskID;
		}
	}
}
