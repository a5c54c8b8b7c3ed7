/*
 * Loads the arena robot team table. Load empties both stores and requests the file. OnLoaded turns
 * each decrypted row into an entry, keeps it by id in dic and in order in arr, then tells ConfFact
 * the table is done. A short row, an unparsable number or a repeated id throws; the catch logs it
 * and OnConfLoaded is not reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A robot team: the RobotConfig ids of its heroes.
/// </summary>
[Serializable]
public class ArenaRobotConfig
{
    public int id;
    public int[] robots;

	//--------------------

	static public Dictionary<int, ArenaRobotConfig> dic = new Dictionary<int, ArenaRobotConfig>();
	static public List<ArenaRobotConfig> arr = new List<ArenaRobotConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"ArenaRobotConfig.dk", OnLoaded);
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

				// Each non-empty line is decrypted on its own and split on commas. A row whose
				// last field begins with "1" (e.g. "…,1" or "…,10") is skipped.
				strs = DesUtil.Decrypt(line).Split(new char[]{','});
				if (strs.Length > 0)
				{
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				ArenaRobotConfig data = new ArenaRobotConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				if (strs[1] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[1].Split(new char[]{','});

				data.robots = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.robots[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				dic.Add(data.id, data);
				arr.Add(data);
			}
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
