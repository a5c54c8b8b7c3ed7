/*
 * Loads the skill table into shared statics. Load clears dic and arr and requests SkillConfig.dk.
 * OnLoaded decrypts each non-empty line, splits it into columns, and puts one record per row into
 * both stores before reporting to ConfFact. PostInitDic adds every arr entry to dic by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A unit skill: kind, targets, effects, animation, sounds and cooldown.
/// </summary>
[Serializable]
public class SkillConfig
{
    public int id;
    public string name;
    public string desc;
    public int skillType;
    public int skillPropType;
    public int[] impSkillIds;
    public int targetSelectorId;
    public int triggerCondtion;
    public float[] triggerCountLimit;
    public int skillTriggerCount;
    public float cdTimeLength;
    public float initCD;
    public int priority;
    public string skillAniName;
    public string skillLoopAniName;
    public int fromFramePlay;
    public string skillSeName;
    public string skillTriggerSeName;
    public int[] effectResAniIds;
    public float[] effectPos;
    public float[] effectDelayTime;
    public float[] effectDestroyTimeLength;
    public int lvHeroLimit;
    public bool noUpgrade;

	//--------------------

	static public Dictionary<int, SkillConfig> dic = new Dictionary<int, SkillConfig>();
	static public List<SkillConfig> arr = new List<SkillConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"SkillConfig.dk", OnLoaded);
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
				// Blank lines are skipped before decryption.
				if (line.Length <= 0)
					continue;

				strs = DesUtil.Decrypt(line).Split(new char[]{','});
				if (strs.Length > 0)
				{
					// A row whose last column starts with "1", such as "1" or "12", is not loaded.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				SkillConfig data = new SkillConfig();
				// Columns map by position, 0 to 23. A row with fewer than 24 columns throws an
				// index error that ends the whole load.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.name = strs[1];
				data.desc = strs[2];
				data.skillType = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				data.skillPropType = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.impSkillIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty item keeps 0 in its slot, so "1,,3" gives {1, 0, 3} and later items
					// keep their positions.
					if (subStrs[i] == string.Empty)
						continue;
					
					data.impSkillIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.targetSelectorId = Convert.ToInt32(strs[6] == string.Empty ? "0" : strs[6].Trim());
				data.triggerCondtion = Convert.ToInt32(strs[7] == string.Empty ? "0" : strs[7].Trim());
				if (strs[8] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[8].Split(new char[]{','});

				data.triggerCountLimit = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Invariant culture makes "0.5" parse as one half on any device locale; the
					// integer columns here pass no culture.
					data.triggerCountLimit[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				data.skillTriggerCount = Convert.ToInt32(strs[9] == string.Empty ? "0" : strs[9].Trim());
				// Blank cdTimeLength and initCD columns read as 0.
				data.cdTimeLength = Convert.ToSingle(strs[10] == string.Empty ? "0" : strs[10].Trim(), CultureInfo.InvariantCulture);
				data.initCD = Convert.ToSingle(strs[11] == string.Empty ? "0" : strs[11].Trim(), CultureInfo.InvariantCulture);
				data.priority = Convert.ToInt32(strs[12] == string.Empty ? "0" : strs[12].Trim());
				// Text columns are kept as given, without trimming, so surrounding spaces stay.
				data.skillAniName = strs[13];
				data.skillLoopAniName = strs[14];
				data.fromFramePlay = Convert.ToInt32(strs[15] == string.Empty ? "0" : strs[15].Trim());
				data.skillSeName = strs[16];
				data.skillTriggerSeName = strs[17];
				if (strs[18] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[18].Split(new char[]{','});

				data.effectResAniIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.effectResAniIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[19] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[19].Split(new char[]{','});

				data.effectPos = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.effectPos[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[20] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[20].Split(new char[]{','});

				data.effectDelayTime = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.effectDelayTime[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[21] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[21].Split(new char[]{','});

				data.effectDestroyTimeLength = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.effectDestroyTimeLength[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				data.lvHeroLimit = Convert.ToInt32(strs[22] == string.Empty ? "0" : strs[22].Trim());
				// Only "1" after trimming sets noUpgrade; blank or other text leaves it false.
				data.noUpgrade = (strs[23] == string.Empty ? 0 : strs[23].Trim() == "1" ? 1 : 0) != 0;
				// A repeated id throws on dic.Add and keeps the rows added before it.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Reached only when every row parsed; any exception skips it and is logged below
			// instead.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
