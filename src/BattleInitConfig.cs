/*
 * Loads the battle-wide settings table. Load empties both stores and requests the file. OnLoaded
 * decrypts each line, parses its fields into an entry, keeps it by id in dic and in order in arr,
 * then tells ConfFact the table is ready. Any exception, such as a short row, an unparsable number
 * or a repeated id, is logged and ends the load before that notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Battle-wide settings; the single row has id 0.
/// </summary>
[Serializable]
public class BattleInitConfig
{
    public int id;
    public int maxEP;
    public int pubCD;
    public float moveSpd;
    public float stopCamPos;
    public float moveCamPos;
    public float fadeOutPos;
    public float[] offsetX;
    public float[] offsetY;
    public double beatEP;
    public double killEP;
    public double attEP;
    public int[] unitEffects;

	public enum FootEffectType
	{
		Boss = 3,
	}
	public enum ResIdType
	{
		SkillRangeCircle = 1,
	}

	//--------------------

	static public Dictionary<int, BattleInitConfig> dic = new Dictionary<int, BattleInitConfig>();
	static public List<BattleInitConfig> arr = new List<BattleInitConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"BattleInitConfig.dk", OnLoaded);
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
				// "…,1" or "…,12") is skipped.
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

				BattleInitConfig data = new BattleInitConfig();
				// An empty scalar field reads as 0; text that is not a number throws.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.maxEP = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.pubCD = Convert.ToInt32(strs[2] == string.Empty ? "0" : strs[2].Trim());
				// Invariant culture keeps "." as the decimal point whatever the device's locale,
				// so "2.5" reads as 2.5 everywhere.
				data.moveSpd = Convert.ToSingle(strs[3] == string.Empty ? "0" : strs[3].Trim(), CultureInfo.InvariantCulture);
				data.stopCamPos = Convert.ToSingle(strs[4] == string.Empty ? "0" : strs[4].Trim(), CultureInfo.InvariantCulture);
				data.moveCamPos = Convert.ToSingle(strs[5] == string.Empty ? "0" : strs[5].Trim(), CultureInfo.InvariantCulture);
				data.fadeOutPos = Convert.ToSingle(strs[6] == string.Empty ? "0" : strs[6].Trim(), CultureInfo.InvariantCulture);
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				data.offsetX = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty entry, as in "1,,3", leaves 0 in its slot, and the array keeps its
					// length of 3.
					if (subStrs[i] == string.Empty)
						continue;
					
					data.offsetX[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[8] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[8].Split(new char[]{','});

				data.offsetY = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.offsetY[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				data.beatEP = Convert.ToDouble(strs[9] == string.Empty ? "0" : strs[9].Trim(), CultureInfo.InvariantCulture);
				data.killEP = Convert.ToDouble(strs[10] == string.Empty ? "0" : strs[10].Trim(), CultureInfo.InvariantCulture);
				data.attEP = Convert.ToDouble(strs[11] == string.Empty ? "0" : strs[11].Trim(), CultureInfo.InvariantCulture);
				if (strs[12] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[12].Split(new char[]{','});

				data.unitEffects = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.unitEffects[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// A second row with the same id makes Add throw; the rows before it stay loaded.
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
