/*
 * Loads HeroStarConfig.dk into the static arr list and the id-keyed dic. Load clears both and
 * gives OnLoaded to ConfFact.ReqConf. OnLoaded decrypts each line, splits it on commas, and
 * restores escaped commas so that columns 2 and 3 can hold lists. It then fills a record, adds it
 * to dic and arr, and calls ConfFact.OnConfLoaded once all lines have parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

[Serializable]
public class HeroStarConfig
{
    public int id;
    public string desc;
    public int[] propIDs;
    public float[] propGrows;
    public int upgradeItemID;
    public int upgradeItemCount;
    public int upgradeCost;

	//--------------------

	static public Dictionary<int, HeroStarConfig> dic = new Dictionary<int, HeroStarConfig>();
	static public List<HeroStarConfig> arr = new List<HeroStarConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"HeroStarConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Throws if dic already holds an id, as it does right after OnLoaded.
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

				HeroStarConfig data = new HeroStarConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.desc = strs[1];
				if (strs[2] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[2].Split(new char[]{','});

				data.propIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.propIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[3] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[3].Split(new char[]{','});

				// Floats use the invariant culture, so "0.5,1.25" gives [0.5, 1.25] on any device;
				// an empty entry stays 0.
				data.propGrows = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.propGrows[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				// The three integers come from columns 4 to 6, and an empty field reads as 0.
				data.upgradeItemID = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				data.upgradeItemCount = Convert.ToInt32(strs[5] == string.Empty ? "0" : strs[5].Trim());
				data.upgradeCost = Convert.ToInt32(strs[6] == string.Empty ? "0" : strs[6].Trim());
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
