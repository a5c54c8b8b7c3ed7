/*
 * Keeps the list of pending UI hints and one set of listeners per hint type. Notificate stores a
 * hint, adding a non-stackable one only if its type is not yet present, and then calls that type's
 * listeners. The Contains methods let UI code ask whether a hint exists for a hero or task, and
 * the Remove methods drop hints once they are handled. Init must run first, because both
 * collections are created there.
 */
using System.Collections.Generic;

public class GameHintManager
{
	/// <summary>
	/// One multicast delegate per hint type; listeners for the same type are combined into it.
	/// </summary>
	private Dictionary<HintType,OnReceiveHint> m_linsterDic;
	private List<GameHint> m_hintList;

	public void Init()
	{
		m_linsterDic = new Dictionary<HintType, OnReceiveHint>();
		m_hintList = new List<GameHint>();
	}

	public void AddHintLintener(HintType type, OnReceiveHint lintener)
	{
		if(m_linsterDic.ContainsKey(type))
		{
			m_linsterDic[type] += lintener;
		}else{
			m_linsterDic.Add(type, lintener);
		}
	}

	public void RemoveHintLintener(HintType type, OnReceiveHint lintener)
	{
		if(m_linsterDic.ContainsKey(type))
		{
			// Removing the last listener leaves the key mapped to null, which is why Notificate
			// checks for null before invoking.
			m_linsterDic[type] -= lintener;
		}
	}

	public void Notificate(GameHint hint)
	{
		// Non-stackable hints keep at most one per type; stackable hints are always appended, so
		// the same hero or task can appear more than once.
		if(! hint.Stackable)
		{
			if(! ContainsThisTypeHint(hint.Type))
			{
				m_hintList.Add(hint);
			}
		}else{
			m_hintList.Add(hint);
		}
		// Listeners are called even when a non-stackable hint was not stored because one of its
		// type already existed.
		if(m_linsterDic.ContainsKey(hint.Type) && m_linsterDic[hint.Type] != null)
		{
			m_linsterDic[hint.Type](hint);
		}
	}

	public void RemoveHint(HintType type)
	{
		// Only the first non-stackable hint of the type is removed; stackable hints of that type
		// stay. Returning right after Remove keeps the foreach from continuing over a changed
		// list, which would throw.
		foreach(GameHint temp in m_hintList)
		{
			if(!temp.Stackable)
			if(temp.Type == type)
			{
				m_hintList.Remove(temp);
				return;
			}
		}
	}

	public void RemoveCanEquipGradeUpStarUpHint()
	{
		// Matches are gathered first and removed in a second loop, because removing inside the
		// first foreach would throw.
		List<GameHint> removeHint = new List<GameHint>();
		foreach(GameHint temp in m_hintList)
		{
			if(temp is CanEquipHint || temp is CanStarUp || temp is CanGradeUp)
			{
				removeHint.Add(temp);
			}
		}

		foreach(GameHint temp in removeHint)
		{
			m_hintList.Remove(temp);
		}
	}

	/// <summary>
	/// Counts stackable and non-stackable hints alike.
	/// </summary>
	public bool ContainsThisTypeHint(HintType type)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(temp.Type == type)
			{
				return true;
			}
		}
		return false;
	}

	public bool ContainsCanEquipHint(int heroID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(temp is CanEquipHint)
				{
				CanEquipHint hint = temp as CanEquipHint;
					if(hint.HeroID == heroID)
					{
						return true;
					}
				}
			}
		return false;
	}
	
	public bool ContainsCanGradeUpHint(int heroID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(temp is CanGradeUp)
			{
				CanGradeUp hint = temp as CanGradeUp;
				if(hint.HeroID == heroID)
				{
					return true;
				}
			}
		}
		return false;
	}
		
	public bool ContainsCanStarUpHint(int heroID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(temp is CanStarUp)
			{
				CanStarUp hint = temp as CanStarUp;
				if(hint.HeroID == heroID)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool ContainsFinishTaskHint(int taskID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(temp is MissionFinishHint)
			{
				MissionFinishHint hint = temp as MissionFinishHint;
				if(hint.TaskID == taskID)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool ContainsFinishActivityHint(int taskID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(temp is ActivityFinishHint)
			{
				ActivityFinishHint hint = temp as ActivityFinishHint;
				if(hint.TaskID == taskID)
				{
					return true;
				}
			}
		}
		return false;
	}

	public List<CanEquipHint> GetCanEquipHintList()
	{
		// Returns a new list on each call, so callers may change it without touching the stored
		// hints.
		List<CanEquipHint> ret = new List<CanEquipHint>();
		foreach(GameHint temp in m_hintList)
		{
			if(temp is CanEquipHint)
			{
				ret.Add(temp as CanEquipHint);
			}
		}
		return ret;
	}

	public void RemoveFinishTaskHint(int taskID)
	{
		// Removes only the first hint with this task id, and the early return avoids changing the
		// list mid-iteration; the three removal methods below work the same way.
		foreach(GameHint temp in m_hintList)
		{
			if(! (temp is MissionFinishHint))
			{
				continue;
			}
			
			if( (temp as MissionFinishHint).TaskID == taskID)
			{
				m_hintList.Remove(temp);
				return;
			}
		}
	}

	public void RemoveFinishActivityHint(int taskID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(! (temp is ActivityFinishHint))
			{
				continue;
			}
			
			if( (temp as ActivityFinishHint).TaskID == taskID)
			{
				m_hintList.Remove(temp);
				return;
			}
		}
	}

	public void RemoveCanGradeUpHint(int heroID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(! (temp is CanGradeUp))
			{
				continue;
			}
			
			if( (temp as CanGradeUp).HeroID == heroID)
			{
				m_hintList.Remove(temp);
				return;
			}
		}
	}

	public void RemoveCanStarUpHint(int heroID)
	{
		foreach(GameHint temp in m_hintList)
		{
			if(! (temp is CanStarUp))
			{
				continue;
			}
			
			if( (temp as CanStarUp).HeroID == heroID)
			{
				m_hintList.Remove(temp);
				return;
			}
		}
	}

	public void DeInit()
	{
	}
}
