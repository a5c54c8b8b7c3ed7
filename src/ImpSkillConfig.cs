/*
 * Loads the skill effect table. Load empties dic and arr and requests the file from ConfFact.
 * OnLoaded turns each row into one ImpSkillConfig stored in both collections, then calls
 * ConfFact.OnConfLoaded. Columns follow the field order, 0 to 23, and int, bool, double and
 * comma-list columns are each parsed by their own rule. A row with a bad or missing column throws,
 * which ends the load with only a log entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// One effect of a skill: its kind, targets, hits, bullets, buffs and formula.
/// </summary>
[Serializable]
public class ImpSkillConfig
{
    public int id;
    public int skillTypeId;
    public int ImpSkillTriggerCondtionId;
    public bool triggerLimit;
    public int sinceFrameTrigger;
    public bool isAdvanceImpSkill;
    public int targetSelectorId;
    public int[] beHitIds;
    public bool targetsToBeHits;
    public int[] bulletIds;
    public bool targetsToBullets;
    public int[] buffIds;
    public double buffHitRate;
    public bool skillAddHp;
    public double skillConst;
    public double skillBaseHurt;
    public double skillPerValue;
    public double skillVam;
    public double skillEPRet;
    public double targetEPRet;
    public int callUnitFigureId;
    public bool exceptTargets;
    public bool canBreak;
    public int triggerToImpUnitSkillID;

	//--------------------

	static public Dictionary<int, ImpSkillConfig> dic = new Dictionary<int, ImpSkillConfig>();
	static public List<ImpSkillConfig> arr = new List<ImpSkillConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"ImpSkillConfig.dk", OnLoaded);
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
					// A row whose last column starts with "1" is dropped before any column is
					// read.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				ImpSkillConfig data = new ImpSkillConfig();
				// An exactly empty column reads as 0; one holding only spaces trims to "" and
				// Convert.ToInt32 throws.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.skillTypeId = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.ImpSkillTriggerCondtionId = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				// A boolean is true only for the trimmed text "1": " 1 " gives true, while "2",
				// "true" or an empty column give false.
				data.triggerLimit = (strs[3] == string.Empty ? 0 : strs[3].Trim() == "1" ? 1 : 0) != 0;
				data.sinceFrameTrigger = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				data.isAdvanceImpSkill = (strs[5] == string.Empty ? 0 : strs[5].Trim() == "1" ? 1 : 0) != 0;
				data.targetSelectorId = Convert.ToInt32(strs[6] == string.Empty ? "0" : strs[6].Trim());
				// An empty column gives a zero-length array; inside a list, empty items stay 0, so
				// "5,,7" becomes {5, 0, 7}.
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.beHitIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.beHitIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.targetsToBeHits = (strs[8] == string.Empty ? 0 : strs[8].Trim() == "1" ? 1 : 0) != 0;
				if (strs[9] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[9].Split(new char[]{','});

				data.bulletIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.bulletIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.targetsToBullets = (strs[10] == string.Empty ? 0 : strs[10].Trim() == "1" ? 1 : 0) != 0;
				if (strs[11] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[11].Split(new char[]{','});

				data.buffIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.buffIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// Doubles parse with InvariantCulture, so "0.25" reads the same on any device
				// locale, and an empty column means 0.
				data.buffHitRate = Convert.ToDouble(strs[12] == string.Empty ? "0" : strs[12].Trim(), CultureInfo.InvariantCulture);
				data.skillAddHp = (strs[13] == string.Empty ? 0 : strs[13].Trim() == "1" ? 1 : 0) != 0;
				data.skillConst = Convert.ToDouble(strs[14] == string.Empty ? "0" : strs[14].Trim(), CultureInfo.InvariantCulture);
				data.skillBaseHurt = Convert.ToDouble(strs[15] == string.Empty ? "0" : strs[15].Trim(), CultureInfo.InvariantCulture);
				data.skillPerValue = Convert.ToDouble(strs[16] == string.Empty ? "0" : strs[16].Trim(), CultureInfo.InvariantCulture);
				data.skillVam = Convert.ToDouble(strs[17] == string.Empty ? "0" : strs[17].Trim(), CultureInfo.InvariantCulture);
				data.skillEPRet = Convert.ToDouble(strs[18] == string.Empty ? "0" : strs[18].Trim(), CultureInfo.InvariantCulture);
				data.targetEPRet = Convert.ToDouble(strs[19] == string.Empty ? "0" : strs[19].Trim(), CultureInfo.InvariantCulture);
				data.callUnitFigureId = Convert.ToInt32(strs[20] == string.Empty ? "0" : strs[20].Trim());
				data.exceptTargets = (strs[21] == string.Empty ? 0 : strs[21].Trim() == "1" ? 1 : 0) != 0;
				data.canBreak = (strs[22] == string.Empty ? 0 : strs[22].Trim() == "1" ? 1 : 0) != 0;
				data.triggerToImpUnitSkillID = Convert.ToInt32(strs[23] == string.Empty ? "0" : strs[23].Trim());
				// A repeated id makes Dictionary.Add throw, ending the load with earlier rows
				// kept.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			// The failure is only logged; OnConfLoaded is not called for this table.
			Logger.LogException(exc);
		}
	}
}
