/*
 * Loads the HP trigger condition table into the static dic and arr. Each row gives an id, an
 * operator column cast to CondOp and a double threshold, and ConfFact.OnConfLoaded follows once
 * every row has parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// An HP condition an effect needs before it fires.
/// </summary>
[Serializable]
public class ImpSkillTriggerCondtionConfig
{
    public int id;
    public CondOp hpOperator;
    public double hpValue;

	/// <summary>
	/// Values match the operator column's numbers; 0 (NULL) is what an empty column gives.
	/// </summary>
	public enum CondOp
	{
		NULL = 0,
		LargeThan = 1,
		SmallerAndEqualThan = 2,
	}

	//--------------------

	static public Dictionary<int, ImpSkillTriggerCondtionConfig> dic = new Dictionary<int, ImpSkillTriggerCondtionConfig>();
	static public List<ImpSkillTriggerCondtionConfig> arr = new List<ImpSkillTriggerCondtionConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"ImpSkillTriggerCondtionConfig.dk", OnLoaded);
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

				ImpSkillTriggerCondtionConfig data = new ImpSkillTriggerCondtionConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// The cast accepts any integer, so a number outside 0 to 2 is kept as an unnamed
				// CondOp without error.
				data.hpOperator = (CondOp)Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				// Under InvariantCulture, "0.3" parses with a dot on any locale.
				data.hpValue = Convert.ToDouble(strs[2] == string.Empty ? "0" : strs[2].Trim(), CultureInfo.InvariantCulture);
				dic.Add(data.id, data);
				arr.Add(data);
			}
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			// Logged only; the rows read before the error remain.
			Logger.LogException(exc);
		}
	}
}
