/*
 * Loads the per-buy price table: each decrypted line, unless its last field starts with "1", gives
 * an id and two integer prices that go into dic and arr. Any parse error is logged and stops the
 * load before ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prices by the number of buys made today (ids 0..n-1).
/// </summary>
[Serializable]
public class PurchaseConfig
{
    /// <summary>
    /// Rows are looked up in dic by this id, and an empty id cell reads as 0.
    /// </summary>
    public int id;
    public int energyPrice;
    public int goldFinger;

	//--------------------

	static public Dictionary<int, PurchaseConfig> dic = new Dictionary<int, PurchaseConfig>();
	static public List<PurchaseConfig> arr = new List<PurchaseConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"PurchaseConfig.dk", OnLoaded);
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

				PurchaseConfig data = new PurchaseConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				// Empty cells read as 0 rather than making Convert.ToInt32 fail.
				data.energyPrice = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.goldFinger = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Reached only when every line parsed, telling ConfFact that this table is ready.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
