/*
 * Loads the buff table into the shared static dic (by id) and arr (file order). Load clears both
 * and asks ConfFact for the file. OnLoaded then decrypts and splits each line, maps its 20 fixed
 * columns onto one BuffConfig, and after the last line reports the table done to ConfFact. Other
 * tables are referred to only by id, such as buffAttriFuncId, beHitId and bulletId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A buff: lifetime, ticks, effects and stacking.
/// </summary>
[Serializable]
public class BuffConfig
{
    public int id;
    public string desc;
    public int buffTypeId;
    /// <summary>
    /// Id of a BuffAttriFuncConfig row; 0 when the column is empty.
    /// </summary>
    public int buffAttriFuncId;
    public int[] buffStateFuncIds;
    public double timeLength;
    public double triggerSpace;
    public bool triggerInInit;
    public int beHitId;
    public int[] impSkillIds;
    public int[] passTriggerSkillIDs;
    public bool isAdvanceBuff;
    public int targetSelectorId;
    public int overLayCount;
    public int[] resAniIds;
    public int anchorType;
    public int bulletId;
    public bool destroyBuff;
    public bool desBuffInUnitDead;
    public bool isHelpFulBuff;

	//--------------------

	static public Dictionary<int, BuffConfig> dic = new Dictionary<int, BuffConfig>();
	static public List<BuffConfig> arr = new List<BuffConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"BuffConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Needs dic free of these ids: Dictionary.Add throws on one already there, and OnLoaded
		// adds every row itself.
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
					// A row whose last column begins with "1" is skipped whole.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				BuffConfig data = new BuffConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.desc = strs[1];
				data.buffTypeId = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.buffAttriFuncId = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.buffStateFuncIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty list item stays 0, so "4,,9" gives [4, 0, 9].
					if (subStrs[i] == string.Empty)
						continue;
					
					data.buffStateFuncIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// Invariant culture: "1.5" is 1.5 whatever the device's culture; empty gives 0.
				data.timeLength = Convert.ToDouble(strs[5] == string.Empty ? "0" : strs[5].Trim(), CultureInfo.InvariantCulture);
				data.triggerSpace = Convert.ToDouble(strs[6] == string.Empty ? "0" : strs[6].Trim(), CultureInfo.InvariantCulture);
				// Only a trimmed "1" is true; empty, "0", "true" or anything else is false.
				data.triggerInInit = (strs[7] == string.Empty ? 0 : strs[7].Trim() == "1" ? 1 : 0) != 0;
				data.beHitId = Convert.ToInt32(strs[8] == string.Empty ? "0" : strs[8].Trim());
				if (strs[9] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[9].Split(new char[]{','});

				data.impSkillIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.impSkillIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[10] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[10].Split(new char[]{','});

				data.passTriggerSkillIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.passTriggerSkillIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.isAdvanceBuff = (strs[11] == string.Empty ? 0 : strs[11].Trim() == "1" ? 1 : 0) != 0;
				data.targetSelectorId = Convert.ToInt32(strs[12] == string.Empty ? "0" : strs[12].Trim());
				data.overLayCount = Convert.ToInt32(strs[13] == string.Empty ? "0" : strs[13].Trim());
				if (strs[14] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[14].Split(new char[]{','});

				data.resAniIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.resAniIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.anchorType = Convert.ToInt32(strs[15] == string.Empty ? "0" : strs[15].Trim());
				data.bulletId = Convert.ToInt32(strs[16] == string.Empty ? "0" : strs[16].Trim());
				data.destroyBuff = (strs[17] == string.Empty ? 0 : strs[17].Trim() == "1" ? 1 : 0) != 0;
				data.desBuffInUnitDead = (strs[18] == string.Empty ? 0 : strs[18].Trim() == "1" ? 1 : 0) != 0;
				data.isHelpFulBuff = (strs[19] == string.Empty ? 0 : strs[19].Trim() == "1" ? 1 : 0) != 0;
				// A repeated id makes dic.Add throw before arr.Add, so arr never holds that row.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Reached only if every row parsed. A row with fewer than 20 columns or a bad number
			// throws, is logged, and leaves the table uncounted, so IsAllLoaded stays false.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
