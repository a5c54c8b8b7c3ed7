/*
 * Loads the stat table: each decrypted line whose last field does not start with "1" becomes a row
 * with an id, a text and a double weight. The row is stored in dic by id and in arr in file order,
 * and ConfFact is told once every line has parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A unit stat: its name and its weight in combat power.
/// </summary>
[Serializable]
public class PropTypes
{
    public int id;
    public string desc;
    public double combatParam;

	//--------------------

	static public Dictionary<int, PropTypes> dic = new Dictionary<int, PropTypes>();
	static public List<PropTypes> arr = new List<PropTypes>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"PropTypes.dk", OnLoaded);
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

				PropTypes data = new PropTypes();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// desc is kept as written, untrimmed, with escaped commas restored.
				data.desc = strs[1];
				// Parsed with the invariant culture, so "0.5" reads as one half whatever the
				// device locale.
				data.combatParam = Convert.ToDouble(strs[2] == string.Empty ? "0" : strs[2].Trim(), CultureInfo.InvariantCulture);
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
