/*
 * Loads the bullet table into the shared static dic (by id) and arr (file order). Load clears both
 * and requests the file via ConfFact. OnLoaded decrypts each line, splits it into 17 fixed columns
 * and builds one BulletConfig, then tells ConfFact the table is done. Linked rows such as beHitId,
 * targetSelectorId and trajectoryIds are stored as ids only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bullet: type, look, trajectories and what it does on hit.
/// </summary>
[Serializable]
public class BulletConfig
{
    public int id;
    public string desc;
    public int bulletTypeId;
    public int resAniId;
    public int[] bulletAttachResAniIds;
    public int beHitId;
    public int[] impSkillIds;
    public int[] trajectoryIds;
    public int bulletTargetType;
    public int anchorType;
    public int targetSelectorId;
    public bool isAdvanceBullet;
    public bool[] passTriggerHurt;
    public bool traWall;
    public bool forbidShadowY;
    public bool destroyBullet;
    public bool desBulletInUnitDead;

	//--------------------

	static public Dictionary<int, BulletConfig> dic = new Dictionary<int, BulletConfig>();
	static public List<BulletConfig> arr = new List<BulletConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"BulletConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// Dictionary.Add throws on an id already in dic, and OnLoaded has already filled it, so
		// dic must not hold these ids.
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
					// A row whose last column starts with "1" is skipped.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				BulletConfig data = new BulletConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.desc = strs[1];
				data.bulletTypeId = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.resAniId = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.bulletAttachResAniIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty list item stays 0: "2,,5" gives [2, 0, 5].
					if (subStrs[i] == string.Empty)
						continue;
					
					data.bulletAttachResAniIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.beHitId = Convert.ToInt32(strs[5] == string.Empty ? "0" : strs[5].Trim());
				if (strs[6] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[6].Split(new char[]{','});

				data.impSkillIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.impSkillIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.trajectoryIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.trajectoryIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.bulletTargetType = Convert.ToInt32(strs[8] == string.Empty ? "0" : strs[8].Trim());
				data.anchorType = Convert.ToInt32(strs[9] == string.Empty ? "0" : strs[9].Trim());
				data.targetSelectorId = Convert.ToInt32(strs[10] == string.Empty ? "0" : strs[10].Trim());
				data.isAdvanceBullet = (strs[11] == string.Empty ? 0 : strs[11].Trim() == "1" ? 1 : 0) != 0;
				if (strs[12] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[12].Split(new char[]{','});

				data.passTriggerHurt = new bool[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.passTriggerHurt[i] = subStrs[i].Trim() == "1";
				}
				// Only a trimmed "1" sets a flag; an empty column gives false.
				data.traWall = (strs[13] == string.Empty ? 0 : strs[13].Trim() == "1" ? 1 : 0) != 0;
				data.forbidShadowY = (strs[14] == string.Empty ? 0 : strs[14].Trim() == "1" ? 1 : 0) != 0;
				data.destroyBullet = (strs[15] == string.Empty ? 0 : strs[15].Trim() == "1" ? 1 : 0) != 0;
				data.desBulletInUnitDead = (strs[16] == string.Empty ? 0 : strs[16].Trim() == "1" ? 1 : 0) != 0;
				// A repeated id throws here before arr.Add, ending the parse.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Reached only when every row parsed. Fewer than 17 columns or a bad number throws, is
			// logged, and leaves ConfFact's loaded count short, so boot does not finish.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
