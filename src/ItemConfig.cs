/*
 * Turns an encrypted comma-separated table into ItemConfig objects kept in the static dic, keyed
 * by id, and in arr, in row order. Load empties both and hands OnLoaded to ConfFact.ReqConf as the
 * callback for the table text. OnLoaded builds one object per usable line and calls
 * ConfFact.OnConfLoaded once the whole text is read. An exception stops the pass and is logged;
 * the rows read so far stay in place and that call is not made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item: kind, text, icon and what combining it costs.
/// </summary>
[Serializable]
public class ItemConfig
{
    public int id;
    public string name;
    public int type;
    public string desc;
    public string icon;
    public int[] mixRequreIDs;
    public int[] mixRequreCounts;
    public int mixCost;

	//--------------------

	static public Dictionary<int, ItemConfig> dic = new Dictionary<int, ItemConfig>();
	static public List<ItemConfig> arr = new List<ItemConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"ItemConfig.dk", OnLoaded);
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
				// Splitting on '\n' leaves an empty last piece when the text ends in a newline;
				// this skips it.
				if (line.Length <= 0)
					continue;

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

				ItemConfig data = new ItemConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.name = strs[1];
				data.type = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.desc = strs[3];
				data.icon = strs[4];
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.mixRequreIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.mixRequreIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[6] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[6].Split(new char[]{','});

				data.mixRequreCounts = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.mixRequreCounts[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.mixCost = Convert.ToInt32(strs[7] == string.Empty ? "0" : strs[7].Trim());
				// A repeated id makes Add throw, ending the pass in the catch.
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
