/*
 * Loads the animation resource table into two shared statics. Load clears dic and arr and requests
 * ResAniConfig.dk from ConfFact, and OnLoaded turns each text row into one record stored in both.
 * PostInitDic adds every arr entry to dic by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An effect or animation resource and how it is shown.
/// </summary>
[Serializable]
public class ResAniConfig
{
    public int id;
    public int aniResType;
    public string aniResName;
    public string aniName;
    public int cameraLayer;
    public bool noParent;
    public bool rotationZ180;
    public int wrapMode;

	//--------------------

	static public Dictionary<int, ResAniConfig> dic = new Dictionary<int, ResAniConfig>();
	static public List<ResAniConfig> arr = new List<ResAniConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"ResAniConfig.dk", OnLoaded);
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
				// Empty lines, such as the one after a trailing newline, are skipped before
				// decryption.
				if (line.Length <= 0)
					continue;

				strs = DesUtil.Decrypt(line).Split(new char[]{','});
				if (strs.Length > 0)
				{
					// A row whose last column starts with "1", such as "1" or "10", is dropped.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				ResAniConfig data = new ResAniConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.aniResType = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.aniResName = strs[2];
				data.aniName = strs[3];
				data.cameraLayer = Convert.ToInt32(strs[4] == string.Empty ? "0" : strs[4].Trim());
				// Only "1" after trimming gives true; blank or any other text gives false.
				data.noParent = (strs[5] == string.Empty ? 0 : strs[5].Trim() == "1" ? 1 : 0) != 0;
				data.rotationZ180 = (strs[6] == string.Empty ? 0 : strs[6].Trim() == "1" ? 1 : 0) != 0;
				data.wrapMode = Convert.ToInt32(strs[7] == string.Empty ? "0" : strs[7].Trim());
				// A repeated id throws here. The catch logs it, the rows parsed so far stay in dic
				// and arr, and OnConfLoaded is not reached.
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
