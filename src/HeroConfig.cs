/*
 * Loads HeroConfig.dk into the static arr list and the id-keyed dic. Load clears both and gives
 * OnLoaded to ConfFact.ReqConf. OnLoaded decrypts each non-empty line, splits it into fields, and
 * fills scalars, one string list and three integer lists by column position, 0 through 17. Each
 * record goes into dic and then arr, and ConfFact.OnConfLoaded runs after the last line.
 * PostInitDic refills dic from arr and must run while dic lacks those ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HeroConfig
{
    public int id;
    public string name;
    public string desc;
    public string text;
    public string[] card;
    public string cardName;
    public bool gender;
    public int figureID;
    public int propType;
    public int rowType;
    public int mainSkillID;
    public int[] otherSkillIDs;
    public int initStar;
    public int unlockItemID;
    public int unlockItemCount;
    public int returnCount;
    public int[] gradeIDs;
    public int[] starIDs;

	//--------------------

	static public Dictionary<int, HeroConfig> dic = new Dictionary<int, HeroConfig>();
	static public List<HeroConfig> arr = new List<HeroConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"HeroConfig.dk", OnLoaded);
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

				HeroConfig data = new HeroConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.name = strs[1];
				data.desc = strs[2];
				data.text = strs[3];
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.card = new string[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Unlike the integer lists, these entries are not trimmed and keep any
					// surrounding spaces. An empty entry leaves its slot null.
					data.card[i] = subStrs[i];
				}
				data.cardName = strs[5];
				// gender is true only when the trimmed field is exactly "1"; anything else,
				// including an empty field, gives false.
				data.gender = (strs[6] == string.Empty ? 0 : strs[6].Trim() == "1" ? 1 : 0) != 0;
				data.figureID = Convert.ToInt32(strs[7] == string.Empty ? "0" : strs[7].Trim());
				data.propType = Convert.ToInt32(strs[8] == string.Empty ? "0" : strs[8].Trim());
				data.rowType = Convert.ToInt32(strs[9] == string.Empty ? "0" : strs[9].Trim());
				data.mainSkillID = Convert.ToInt32(strs[10] == string.Empty ? "0" : strs[10].Trim());
				// Integer list: an empty column gives a zero-length array, and an empty entry
				// leaves 0, so "7,,9" gives [7, 0, 9].
				if (strs[11] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[11].Split(new char[]{','});

				data.otherSkillIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.otherSkillIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.initStar = Convert.ToInt32(strs[12] == string.Empty ? "0" : strs[12].Trim());
				data.unlockItemID = Convert.ToInt32(strs[13] == string.Empty ? "0" : strs[13].Trim());
				data.unlockItemCount = Convert.ToInt32(strs[14] == string.Empty ? "0" : strs[14].Trim());
				data.returnCount = Convert.ToInt32(strs[15] == string.Empty ? "0" : strs[15].Trim());
				if (strs[16] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[16].Split(new char[]{','});

				data.gradeIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.gradeIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[17] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[17].Split(new char[]{','});

				data.starIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.starIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// A duplicate id throws ArgumentException here, which the catch logs. Lines after
				// it are not parsed and OnConfLoaded is not called.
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
