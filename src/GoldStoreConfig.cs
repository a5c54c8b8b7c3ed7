/*
 * Loads GoldStoreConfig.dk into the static arr list and the id-keyed dic. Load clears both and
 * passes OnLoaded to ConfFact.ReqConf. OnLoaded decrypts and splits each line, builds a record
 * from its columns, adds it to dic and then arr, and finally calls ConfFact.OnConfLoaded. Any
 * exception is logged and ends the load early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GoldStoreConfig
{
    public int id;
    public int group;
    public string name;
    public string desc;
    public string icon;
    public int price;
    public int[] bonusCounts;
    public int firstChargeID;
    public bool isFirstCharge;
    public bool isMonthCard;

	//--------------------

	static public Dictionary<int, GoldStoreConfig> dic = new Dictionary<int, GoldStoreConfig>();
	static public List<GoldStoreConfig> arr = new List<GoldStoreConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"GoldStoreConfig.dk", OnLoaded);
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

				GoldStoreConfig data = new GoldStoreConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.group = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.name = strs[2];
				data.desc = strs[3];
				data.icon = strs[4];
				data.price = Convert.ToInt32(strs[5] == string.Empty ? "0" : strs[5].Trim());
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.bonusCounts = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.bonusCounts[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.firstChargeID = Convert.ToInt32(strs[8] == string.Empty ? "0" : strs[8].Trim());
				// Only a trimmed "1" counts as true, for both isFirstCharge and isMonthCard.
				data.isFirstCharge = (strs[9] == string.Empty ? 0 : strs[9].Trim() == "1" ? 1 : 0) != 0;
				data.isMonthCard = (strs[10] == string.Empty ? 0 : strs[10].Trim() == "1" ? 1 : 0) != 0;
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
