/*
 * Builds PVEGroupConfig objects from an encrypted table into the static dic, by id, and into arr,
 * in row order. Load clears both and passes OnLoaded to ConfFact.ReqConf. OnLoaded decrypts,
 * splits and fills one object per kept line, then calls ConfFact.OnConfLoaded. A thrown exception
 * is logged and skips that call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of stages: open weekdays, daily limit and cooldown.
/// </summary>
[Serializable]
public class PVEGroupConfig
{
    public int id;
    public int[] pveIDs;
    /// <summary>
    /// Values are kept as listed; nothing here checks their range.
    /// </summary>
    public int[] week;
    public string routeRes;
    public int dailyLimit;
    public int coolDown;

	//--------------------

	static public Dictionary<int, PVEGroupConfig> dic = new Dictionary<int, PVEGroupConfig>();
	static public List<PVEGroupConfig> arr = new List<PVEGroupConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"PVEGroupConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Add throws for any id already in dic.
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
					// A last field starting with "1" drops the row.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				PVEGroupConfig data = new PVEGroupConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				if (strs[1] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[1].Split(new char[]{','});

				data.pveIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty entry keeps 0 in its slot.
					if (subStrs[i] == string.Empty)
						continue;
					
					data.pveIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[2] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[2].Split(new char[]{','});

				data.week = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.week[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// Taken untrimmed, unlike the numeric columns.
				data.routeRes = strs[3];
				data.dailyLimit = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				data.coolDown = Convert.ToInt32(strs[5] == string.Empty ? "0" : strs[5].Trim());
				// A repeated id throws here and ends the pass.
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
