/*
 * Loads the buff stat table into the shared static dic (by id) and arr (file order). Load clears
 * both and requests the file from ConfFact, and OnLoaded parses each kept line's four columns,
 * then reports the table done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// The stat a buff changes: base value plus growth per skill level.
/// </summary>
[Serializable]
public class BuffAttriFuncConfig
{
    public int id;
    public int propType;
    public float propBaseValue;
    public float propGrownValue;

	//--------------------

	static public Dictionary<int, BuffAttriFuncConfig> dic = new Dictionary<int, BuffAttriFuncConfig>();
	static public List<BuffAttriFuncConfig> arr = new List<BuffAttriFuncConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"BuffAttriFuncConfig.dk", OnLoaded);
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
					// Rows whose last column starts with "1" are left out of both collections.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				BuffAttriFuncConfig data = new BuffAttriFuncConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.propType = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				// Parsed with the invariant culture, so "0.5" is 0.5 on any device; an empty
				// column gives 0.
				data.propBaseValue = Convert.ToSingle(strs[2] == string.Empty ? "0" : strs[2].Trim(), CultureInfo.InvariantCulture);
				data.propGrownValue = Convert.ToSingle(strs[3] == string.Empty ? "0" : strs[3].Trim(), CultureInfo.InvariantCulture);
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Only reached without an exception. A short row, bad number or repeated id is logged
			// and leaves ConfFact's loaded count one short, so IsAllLoaded stays false.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
