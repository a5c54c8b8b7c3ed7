/*
 * Reads HeroLevelConfig.dk into the static arr list and the id-keyed dic; each record holds an id
 * and an integer from the next column. Load clears both and registers OnLoaded with
 * ConfFact.ReqConf. OnLoaded decrypts and parses each line and calls ConfFact.OnConfLoaded after
 * the last one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HeroLevelConfig
{
    public int id;
    public int expRequire;

	//--------------------

	static public Dictionary<int, HeroLevelConfig> dic = new Dictionary<int, HeroLevelConfig>();
	static public List<HeroLevelConfig> arr = new List<HeroLevelConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"HeroLevelConfig.dk", OnLoaded);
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
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				HeroLevelConfig data = new HeroLevelConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// An empty field reads as 0. Non-numeric text throws, and the catch drops the
				// remaining lines.
				data.expRequire = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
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
