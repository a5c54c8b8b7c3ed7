/*
 * Loads the battle scene table, one row per scene id. A row's list fields give scene ids,
 * background and foreground layer ids, and three move-speed lists, plus a centre offset. Load
 * clears both stores and requests the file. OnLoaded parses each decrypted row into dic and arr,
 * then notifies ConfFact. Any exception is logged and stops the load before that notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Battle map layers per wave, keyed by scene id.
/// </summary>
[Serializable]
public class BattleSceneConfig
{
    public int id;
    /// <summary>
    /// Each int array below is filled from one comma-list field, fields 1 to 7 in declaration
    /// order; the speed lists come from fields 8 to 10.
    /// </summary>
    public int[] scenes;
    public int[] sceneBgs1;
    public int[] sceneBgs2;
    public int[] sceneBgs3;
    public int[] scenefg1;
    public int[] scenefg2;
    public int[] scenefg3;
    public float[] sceneBgs1MoveSpd;
    public float[] sceneBgs2MoveSpd;
    public float[] sceneBgs3MoveSpd;
    public float battleCenterOffset;

	//--------------------

	static public Dictionary<int, BattleSceneConfig> dic = new Dictionary<int, BattleSceneConfig>();
	static public List<BattleSceneConfig> arr = new List<BattleSceneConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"BattleSceneConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// dic.Add throws on an id already present, so this fills dic only while dic lacks arr's
		// ids.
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

				// Lines are decrypted one at a time. A row whose last field begins with "1" (e.g.
				// "…,1" or "…,15") is skipped.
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

				BattleSceneConfig data = new BattleSceneConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// An empty list field gives an empty array, not null, so callers can read Length
				// directly.
				if (strs[1] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[1].Split(new char[]{','});

				data.scenes = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty entry keeps its slot at 0: "4,,6" gives [4, 0, 6].
					if (subStrs[i] == string.Empty)
						continue;
					
					data.scenes[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[2] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[2].Split(new char[]{','});

				data.sceneBgs1 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.sceneBgs1[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[3] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[3].Split(new char[]{','});

				data.sceneBgs2 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.sceneBgs2[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.sceneBgs3 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.sceneBgs3[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[5] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[5].Split(new char[]{','});

				data.scenefg1 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.scenefg1[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[6] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[6].Split(new char[]{','});

				data.scenefg2 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.scenefg2[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.scenefg3 = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.scenefg3[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[8] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[8].Split(new char[]{','});

				data.sceneBgs1MoveSpd = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Invariant culture keeps "." as the decimal point on any locale, so "0.25"
					// reads as 0.25.
					data.sceneBgs1MoveSpd[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[9] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[9].Split(new char[]{','});

				data.sceneBgs2MoveSpd = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.sceneBgs2MoveSpd[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[10] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[10].Split(new char[]{','});

				data.sceneBgs3MoveSpd = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.sceneBgs3MoveSpd[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				// A row needs at least 12 fields. A shorter one throws when indexed, and the catch
				// ends the load. An empty offset reads as 0.
				data.battleCenterOffset = Convert.ToSingle(strs[11] == string.Empty ? "0" : strs[11].Trim(), CultureInfo.InvariantCulture);
				// A repeated id makes Add throw; the rows before it stay loaded.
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
