/*
 * Reads GoldFingerConfig.dk, one record per line, into the static arr list and the id-keyed dic.
 * Load clears both and registers OnLoaded with ConfFact.ReqConf. OnLoaded decrypts each line,
 * converts its first three fields to integers, stores the record, and calls ConfFact.OnConfLoaded
 * once every line has parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GoldFingerConfig
{
    public int id;
    public int goldReward;
    public int rewardLvEx;

	//--------------------

	static public Dictionary<int, GoldFingerConfig> dic = new Dictionary<int, GoldFingerConfig>();
	static public List<GoldFingerConfig> arr = new List<GoldFingerConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"GoldFingerConfig.dk", OnLoaded);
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

				GoldFingerConfig data = new GoldFingerConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// Empty fields become 0. A field that is not an integer throws, and the catch then
				// drops the rest of the file.
				data.goldReward = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.rewardLvEx = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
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
