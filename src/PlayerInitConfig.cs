/*
 * Loads the player start-up table: Load clears both collections and asks ConfFact for the file,
 * and OnLoaded turns each decrypted line into a row, adds it to dic by id and to arr in file
 * order, then tells ConfFact it is done. Any exception while parsing is logged and keeps the rows
 * read so far, without the done call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a new player starts with; the single row has id 0.
/// </summary>
[Serializable]
public class PlayerInitConfig
{
    public int id;
    public int[] heroIDs;
    public int coin;
    public int gold;
    public int vigor;

	//--------------------

	static public Dictionary<int, PlayerInitConfig> dic = new Dictionary<int, PlayerInitConfig>();
	static public List<PlayerInitConfig> arr = new List<PlayerInitConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"PlayerInitConfig.dk", OnLoaded);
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
				// Blank lines, such as the one after a trailing newline, yield no row.
				if (line.Length <= 0)
					continue;

				strs = DesUtil.Decrypt(line).Split(new char[]{','});
				if (strs.Length > 0)
				{
					string tmpStr = strs[strs.Length - 1];
					// A last field starting with "1" drops the whole row.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				PlayerInitConfig data = new PlayerInitConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				if (strs[1] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[1].Split(new char[]{','});

				data.heroIDs = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty entry, as in "3,,5", leaves 0 at its index.
					if (subStrs[i] == string.Empty)
						continue;
					
					data.heroIDs[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.coin = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.gold = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				data.vigor = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				// A repeated id makes dic.Add throw, which ends the load at that line.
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
