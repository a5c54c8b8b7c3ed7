/*
 * Loads the scripted battle table. Load empties dic and arr and asks ConfFact for the file.
 * OnLoaded parses each row's columns, in field order, into one DemoBattleConfig, stores it in both
 * collections, then calls ConfFact.OnConfLoaded. FirstBattlePrepareMgr reads the entry with id 1
 * from dic to preload both teams.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A scripted battle between two robot teams, with its tutorials and EP gifts.
/// </summary>
[Serializable]
public class DemoBattleConfig
{
    public int id;
    public int leftRobotTeam;
    public int RightRobotTeam;
    public int[] tutorialID;
    public int endBattleTutorialID;
    public int[] epAddHeroIDs;
    public int[] epAddPoints;
    public float[] epAddTicks;
    public string scene;

	//--------------------

	static public Dictionary<int, DemoBattleConfig> dic = new Dictionary<int, DemoBattleConfig>();
	/// <summary>
	/// Rows in file order; dic holds the same objects keyed by id.
	/// </summary>
	static public List<DemoBattleConfig> arr = new List<DemoBattleConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"DemoBattleConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Expects dic to lack arr's ids, because Dictionary.Add throws on a repeated key.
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
					// A row whose last column begins with "1" is skipped without being parsed.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				DemoBattleConfig data = new DemoBattleConfig();
				// Only an exactly empty column becomes 0. A missing column, or one of only spaces,
				// throws and ends the load.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.leftRobotTeam = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.RightRobotTeam = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				if (strs[3] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[3].Split(new char[]{','});

				// Empty items within a list stay 0, so "4,,6" gives {4, 0, 6}.
				data.tutorialID = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.tutorialID[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.endBattleTutorialID = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.epAddHeroIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.epAddHeroIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[6] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[6].Split(new char[]{','});

				data.epAddPoints = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.epAddPoints[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.epAddTicks = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.epAddTicks[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				// The scene column is the one field stored as text, and it is not trimmed.
				data.scene = strs[8];
				dic.Add(data.id, data);
				arr.Add(data);
			}
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			// Logged only: earlier rows stay in dic and arr, and OnConfLoaded is not reached.
			Logger.LogException(exc);
		}
	}
}
