/*
 * Loads the hit-effect table. Load clears the shared static dic and arr and requests the file
 * through ConfFact. OnLoaded, given the text, builds one BeHitConfig per kept line and stores it
 * in dic by id and in arr in file order, then tells ConfFact the table is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hit effect: type, sound and effect resources with their anchors.
/// </summary>
[Serializable]
public class BeHitConfig
{
    public int id;
    public int beHitTypeId;
    public string beHitSeName;
    public int[] resAniIds;
    public int[] anchorType;

	//--------------------

	static public Dictionary<int, BeHitConfig> dic = new Dictionary<int, BeHitConfig>();
	static public List<BeHitConfig> arr = new List<BeHitConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		// ReqConf raises ConfFact.ReqCount by one; only the OnConfLoaded call at the end of
		// OnLoaded balances it, and boot waits for that.
		ConfFact.ReqConf(@"BeHitConfig.dk", OnLoaded);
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

				BeHitConfig data = new BeHitConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.beHitTypeId = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.beHitSeName = strs[2];
				if (strs[3] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[3].Split(new char[]{','});

				data.resAniIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty item keeps the default 0: "3,,5" gives [3, 0, 5].
					if (subStrs[i] == string.Empty)
						continue;
					
					data.resAniIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[4] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[4].Split(new char[]{','});

				data.anchorType = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.anchorType[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Skipped when anything throws, such as too few columns, a non-number or a repeated
			// id: the error is logged, rows added so far stay, and the table never counts as
			// loaded.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
