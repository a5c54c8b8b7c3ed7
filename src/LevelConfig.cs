/*
 * Builds LevelConfig objects from an encrypted table. Load clears dic and arr and passes OnLoaded
 * to ConfFact.ReqConf, and OnLoaded decrypts and splits each line into one LevelConfig. Numeric
 * columns that are empty become 0, and activeFuncs is split from its own column. After the last
 * line it calls ConfFact.OnConfLoaded; a thrown exception skips that call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player level: total exp to reach it, caps, and the functions it unlocks.
/// </summary>
[Serializable]
public class LevelConfig
{
    public int id;
    public int expRequire;
    public int maxHeroLv;
    public int maxVigor;
    public string[] activeFuncs;

	//--------------------

	static public Dictionary<int, LevelConfig> dic = new Dictionary<int, LevelConfig>();
	static public List<LevelConfig> arr = new List<LevelConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"LevelConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Add throws for an id already in dic.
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
					// Rows whose last field starts with "1" are dropped before any parsing.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				LevelConfig data = new LevelConfig();
				// Convert.ToInt32 throws on text that is not a whole number, and the catch logs
				// it.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.expRequire = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.maxHeroLv = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.maxVigor = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				// Empty entries stay null and an empty column gives a zero-length array: "a,,b"
				// yields ["a", null, "b"].
				data.activeFuncs = new string[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.activeFuncs[i] = subStrs[i];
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
