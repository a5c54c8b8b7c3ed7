/*
 * Loads the robot hero table into shared statics. Load clears dic and arr and asks ConfFact for
 * RobotConfig.dk. OnLoaded parses each decrypted comma row into one record, adds it to both, then
 * reports completion to ConfFact. PostInitDic adds every arr entry to dic by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A robot hero: level, grade, star, equipment and skills.
/// </summary>
[Serializable]
public class RobotConfig
{
    public int id;
    public int heroID;
    public int level;
    public int grade;
    public int star;
    public int[] equips;
    public int[] skillIDs;
    public int[] skillLvs;

	//--------------------

	static public Dictionary<int, RobotConfig> dic = new Dictionary<int, RobotConfig>();
	static public List<RobotConfig> arr = new List<RobotConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"RobotConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		foreach (var item in arr)
			dic.Add(item.id, item);
	}

	//--------------------

	static void OnLoaded(string text)
	{
		try
		{
			string line = null;
			string[] strs = null;
			string[] subStrs = null;
	
			string[] lines = text.Split(new char[]{'\n'});
			for (int k = 0; k < lines.Length; k++)
			{
				line = lines[k];
				if (line.Length <= 0)
					continue;

				strs = DesUtil.Decrypt(line).Split(new char[]{','});
				if (strs.Length > 0)
				{
					string tmpStr = strs[strs.Length - 1];
					// Rows whose last column starts with "1" are skipped.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				RobotConfig data = new RobotConfig();
				// Blank numeric columns read as 0; any other text that is not an integer makes
				// Convert throw, which stops the whole load.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.heroID = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.level = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.grade = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				data.star = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.equips = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty item, as in "3,,5", keeps its slot at 0, giving {3, 0, 5}.
					if (subStrs[i] == string.Empty)
						continue;
					
					data.equips[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[6] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[6].Split(new char[]{','});

				data.skillIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.skillIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.skillLvs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.skillLvs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// Both stores get the record; a repeated id throws and leaves the rows before it
				// loaded.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			// On any exception the load stops here without calling ConfFact.OnConfLoaded.
			Logger.LogException(exc);
		}
	}
}
