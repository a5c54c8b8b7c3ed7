/*
 * Parses the target-selection table into arr and into dic keyed by id, each row giving target
 * type, select priority, attack distance and AOE type, range and count. Load clears both and asks
 * ConfFact for the file with OnLoaded as the callback. OnLoaded decrypts each line, parses it, and
 * finally calls ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// How targets are picked: side, range, priority and area.
/// </summary>
[Serializable]
public class TargetSelectorConfig
{
    public int id;
    public int attackTargetType;
    public int targetSelectPriority;
    public float attackDis;
    public int AOEType;
    public float AOERange;
    public int AOEMaxCount;

	//--------------------

	static public Dictionary<int, TargetSelectorConfig> dic = new Dictionary<int, TargetSelectorConfig>();
	static public List<TargetSelectorConfig> arr = new List<TargetSelectorConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"TargetSelectorConfig.dk", OnLoaded);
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
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				TargetSelectorConfig data = new TargetSelectorConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.attackTargetType = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.targetSelectPriority = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				// Floats parse with the invariant culture, so "2.5" reads as 2.5 whatever the
				// device locale; the int fields use the current culture.
				data.attackDis = Convert.ToSingle(strs[3] == string.Empty ? "0" : strs[3].Trim(), CultureInfo.InvariantCulture);
				data.AOEType = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				data.AOERange = Convert.ToSingle(strs[5] == string.Empty ? "0" : strs[5].Trim(), CultureInfo.InvariantCulture);
				data.AOEMaxCount = Convert.ToInt32(strs[6] == string.Empty ? "0" : strs[6].Trim());
				// dic.Add throws on a repeated id; the catch then logs it and the parse stops at
				// that row.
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
