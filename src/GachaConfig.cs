/*
 * Loads GachaConfig.dk into instances of this class, stored in the static arr list and the
 * id-keyed dic. Load clears both and gives OnLoaded to ConfFact.ReqConf. OnLoaded decrypts and
 * splits each non-empty line, skips rows whose last field starts with "1", fills the integer
 * fields by column position, and calls ConfFact.OnConfLoaded when all lines are done. PostInitDic
 * rebuilds dic from arr and needs dic to be free of those ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GachaConfig
{
    public int id;
    public string name;
    public int costID;
    public int costOneCount;
    public int costTenCount;
    public int freeCount;
    public int freeCoolDown;
    public int vipLvRequired;

	//--------------------

	static public Dictionary<int, GachaConfig> dic = new Dictionary<int, GachaConfig>();
	static public List<GachaConfig> arr = new List<GachaConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"GachaConfig.dk", OnLoaded);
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

				GachaConfig data = new GachaConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.name = strs[1];
				data.costID = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				data.costOneCount = Convert.ToInt32(strs[3] == string.Empty ? "0" : strs[3].Trim());
				data.costTenCount = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				// The last three fields come from columns 10 to 12, and columns 5 to 9 are not
				// read. The indexes therefore follow the file layout, not the field order.
				data.freeCount = Convert.ToInt32(strs[10] == string.Empty ? "0" : strs[10].Trim());
				data.freeCoolDown = Convert.ToInt32(strs[11] == string.Empty ? "0" : strs[11].Trim());
				data.vipLvRequired = Convert.ToInt32(strs[12] == string.Empty ? "0" : strs[12].Trim());
				// A repeated id throws here. The catch logs it, later lines are dropped and
				// OnConfLoaded is skipped.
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
