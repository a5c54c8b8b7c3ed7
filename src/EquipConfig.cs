/*
 * Loads the equipment table. Load empties dic and arr and asks ConfFact for the file. OnLoaded
 * builds one EquipConfig per row, with an id and four list columns, adds it to both collections,
 * then calls ConfFact.OnConfLoaded. Any parse error stops the loop and is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Equipment stats and enchant levels, keyed by item id.
/// </summary>
[Serializable]
public class EquipConfig
{
    public int id;
    public int[] propIDs;
    public float[] propValues;
    public float[] enchantValues;
    public int[] enchantExps;

	//--------------------

	static public Dictionary<int, EquipConfig> dic = new Dictionary<int, EquipConfig>();
	static public List<EquipConfig> arr = new List<EquipConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"EquipConfig.dk", OnLoaded);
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
	
			// Splitting on '\n' yields empty entries for blank lines and a final newline; the
			// length check skips them.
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

				EquipConfig data = new EquipConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// An empty column gives a zero-length array rather than one holding 0.
				if (strs[1] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[1].Split(new char[]{','});

				data.propIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Empty items keep 0, so "1,,3" gives {1, 0, 3}. An item of only spaces trims
					// to "" and makes Convert throw.
					data.propIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[2] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[2].Split(new char[]{','});

				data.propValues = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Float columns use InvariantCulture, so "0.5" reads with a dot on any device
					// locale.
					data.propValues[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[3] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[3].Split(new char[]{','});

				data.enchantValues = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.enchantValues[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.enchantExps = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.enchantExps[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// A repeated id throws in Dictionary.Add; the catch below handles it, and rows
				// added before it stay loaded.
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
