/*
 * Loads HeroGradeConfig.dk into the static arr list and the id-keyed dic. Load clears both and
 * hands OnLoaded to ConfFact.ReqConf. OnLoaded decrypts each line, splits it, builds one record
 * per kept row, and calls ConfFact.OnConfLoaded after the last. Four of the six fields are lists,
 * each taken from one column whose entries are comma-separated once the escaped commas are
 * restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

[Serializable]
public class HeroGradeConfig
{
    public int id;
    public string desc;
    /// <summary>
    /// propIDs and propValues are read from separate columns, 2 and 3. Each array's length comes
    /// from its own column, so whether the two lengths match depends on the file.
    /// </summary>
    public int[] propIDs;
    public float[] propValues;
    public int[] equipIDs;
    public int[] skillIDs;

	//--------------------

	static public Dictionary<int, HeroGradeConfig> dic = new Dictionary<int, HeroGradeConfig>();
	static public List<HeroGradeConfig> arr = new List<HeroGradeConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"HeroGradeConfig.dk", OnLoaded);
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
					// Rows whose last field starts with "1" are skipped before any field is
					// converted.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				HeroGradeConfig data = new HeroGradeConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.desc = strs[1];
				// An empty column gives a zero-length array, and "4,,6" gives [4, 0, 6].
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

				// Read with the invariant decimal point, whatever the device's culture. An empty
				// entry stays 0.
				data.propValues = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.propValues[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.equipIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.equipIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.skillIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.skillIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// A repeated id throws and ends the load through the catch, without OnConfLoaded.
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
