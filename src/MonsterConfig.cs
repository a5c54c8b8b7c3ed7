/*
 * Builds MonsterConfig objects from an encrypted table. Load clears the static dic and arr and
 * passes OnLoaded to ConfFact.ReqConf. OnLoaded decrypts each non-empty line, splits it on commas
 * and reads columns 0 to 16, skipping rows flagged in their last field. It splits the list columns
 * again after escaped commas are restored. Each object goes into dic by id and into arr in row
 * order, and ConfFact.OnConfLoaded is called after the last line. Too few columns, bad numbers or
 * a repeated id throw; the catch logs the exception and that call is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A monster: figure, skills, stats, and the coin it drops.
/// </summary>
[Serializable]
public class MonsterConfig
{
    public int id;
    public string name;
    public string desc;
    public int figureID;
    public int propType;
    public int rowType;
    public int mainSkillID;
    public int mainSkillLv;
    /// <summary>
    /// Matched to otherSkillLvs by index; the two come from separate columns and their lengths are
    /// not compared.
    /// </summary>
    public int[] otherSkillIDs;
    public int[] otherSkillLvs;
    public int grade;
    public int star;
    public int level;
    public int coinOnDead;
    /// <summary>
    /// Matched to propValues by index, with the same unchecked lengths.
    /// </summary>
    public int[] propIDs;
    public float[] propValues;
    public double initialEp;

	//--------------------

	static public Dictionary<int, MonsterConfig> dic = new Dictionary<int, MonsterConfig>();
	static public List<MonsterConfig> arr = new List<MonsterConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"MonsterConfig.dk", OnLoaded);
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
					// A last field starting with "1" drops the row.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				MonsterConfig data = new MonsterConfig();
				// Empty numeric columns read as 0; non-empty ones are trimmed first.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// Text columns are taken as they are, without trimming.
				data.name = strs[1];
				data.desc = strs[2];
				data.figureID = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				data.propType = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				data.rowType = Convert.ToInt32(strs[5] == string.Empty ? "0" : strs[5].Trim());
				data.mainSkillID = Convert.ToInt32(strs[6] == string.Empty ? "0" : strs[6].Trim());
				data.mainSkillLv = Convert.ToInt32(strs[7] == string.Empty ? "0" : strs[7].Trim());
				if (strs[8] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[8].Split(new char[]{','});

				data.otherSkillIDs = new int[subStrs.Length];
				// An empty entry keeps its slot at 0: "7,,9" gives [7, 0, 9].
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.otherSkillIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[9] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[9].Split(new char[]{','});

				data.otherSkillLvs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.otherSkillLvs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.grade = Convert.ToInt32(strs[10] == string.Empty ? "0" : strs[10].Trim());
				data.star = Convert.ToInt32(strs[11] == string.Empty ? "0" : strs[11].Trim());
				data.level = Convert.ToInt32(strs[12] == string.Empty ? "0" : strs[12].Trim());
				data.coinOnDead = Convert.ToInt32(strs[13] == string.Empty ? "0" : strs[13].Trim());
				if (strs[14] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[14].Split(new char[]{','});

				data.propIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.propIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[15] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[15].Split(new char[]{','});

				data.propValues = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Invariant culture reads "0.5" as one half on any device locale, including
					// ones that use a comma as the decimal mark.
					data.propValues[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				// Empty means 0; otherwise the same invariant rules apply.
				data.initialEp = Convert.ToDouble(strs[16] == string.Empty ? "0" : strs[16].Trim(), CultureInfo.InvariantCulture);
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
