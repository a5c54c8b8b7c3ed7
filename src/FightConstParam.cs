/*
 * Loads the battle constant table. Each row is an id and a double, stored in the static dic by id
 * and in arr in file order, after which ConfFact.OnConfLoaded is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A battle formula constant.
/// </summary>
[Serializable]
public class FightConstParam
{
    public int id;
    public double constparameter;

	public enum ParamType
	{
		GCD_MAX = 7,
	}

	//--------------------

	static public Dictionary<int, FightConstParam> dic = new Dictionary<int, FightConstParam>();
	static public List<FightConstParam> arr = new List<FightConstParam>();

	//--------------------

	static public void Load()
	{
		// Cleared before the request so a reload starts empty and dic.Add meets no old id.
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"FightConstParam.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Expects dic to hold none of arr's ids, since Dictionary.Add throws on a repeated key.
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

				FightConstParam data = new FightConstParam();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// An empty column gives 0.0; "1.5" parses with a dot under InvariantCulture
				// whatever the locale.
				data.constparameter = Convert.ToDouble(strs[1] == string.Empty ? "0" : strs[1].Trim(), CultureInfo.InvariantCulture);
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
