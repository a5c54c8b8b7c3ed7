/*
 * Builds PVEConfig objects from an encrypted table and keeps them in the static dic, keyed by id,
 * and in arr, in row order. Load clears both and passes OnLoaded to ConfFact.ReqConf. OnLoaded
 * decrypts each non-empty line and splits it on commas. It drops rows whose last field starts with
 * "1" and restores escaped commas. It then fills the columns in order: scalars from single fields,
 * lists by a second split, flags from "1". ConfFact.OnConfLoaded runs only after the whole text
 * parses; otherwise the exception is logged and the pass ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage: waves, scene, costs, rewards and tutorials.
/// </summary>
[Serializable]
public class PVEConfig
{
    public int id;
    public string name;
    public int sceneId;
    /// <summary>
    /// Each wave is its own column; an empty column gives a zero-length array.
    /// </summary>
    public int[] wave1;
    public int[] wave2;
    public int[] wave3;
    public int lvRequred;
    public int vigorCost;
    /// <summary>
    /// Matched to bonusCounts by index; both lengths come from their own columns, unchecked.
    /// </summary>
    public int[] bonusIDs;
    public int[] bonusCounts;
    public int[] tutorialIDs;
    public int endBattleTutorialID;
    public bool isAppraisal;
    public bool repeatable;
    public int pveGroupID;
    public int[] hintItemIDs;

	//--------------------

	static public Dictionary<int, PVEConfig> dic = new Dictionary<int, PVEConfig>();
	static public List<PVEConfig> arr = new List<PVEConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		// Entries are cleared before the request, so the tables stay empty until OnLoaded runs.
		ConfFact.ReqConf(@"PVEConfig.dk", OnLoaded);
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
				// Skips the empty piece that a trailing newline leaves.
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

				PVEConfig data = new PVEConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.name = strs[1];
				data.sceneId = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				if (strs[3] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[3].Split(new char[]{','});

				data.wave1 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// Empty entries leave 0 in their slot: "5,,6" gives [5, 0, 6].
					if (subStrs[i] == string.Empty)
						continue;
					
					data.wave1[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.wave2 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.wave2[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.wave3 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.wave3[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// Empty numeric columns read as 0.
				data.lvRequred = Convert.ToInt32(strs[6] == string.Empty ? "0" : strs[6].Trim());
				data.vigorCost = Convert.ToInt32(strs[7] == string.Empty ? "0" : strs[7].Trim());
				if (strs[8] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[8].Split(new char[]{','});

				data.bonusIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.bonusIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[9] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[9].Split(new char[]{','});

				data.bonusCounts = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.bonusCounts[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[10] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[10].Split(new char[]{','});

				data.tutorialIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.tutorialIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.endBattleTutorialID = Convert.ToInt32(strs[11] == string.Empty ? "0" : strs[11].Trim());
				// Only a trimmed "1" is true; "0", "2", "true" and empty all give false.
				data.isAppraisal = (strs[12] == string.Empty ? 0 : strs[12].Trim() == "1" ? 1 : 0) != 0;
				data.repeatable = (strs[13] == string.Empty ? 0 : strs[13].Trim() == "1" ? 1 : 0) != 0;
				data.pveGroupID = Convert.ToInt32(strs[14] == string.Empty ? "0" : strs[14].Trim());
				if (strs[15] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[15].Split(new char[]{','});

				data.hintItemIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.hintItemIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// dic.Add throws on a repeated id, so arr.Add is then not reached for that row.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			// Logs through Logger, which writes only when SysConf.LOG_TO_UI is set.
			Logger.LogException(exc);
		}
	}
}
