/*
 * Loads the buff state table into the shared static dic (by id) and arr (file order). Load clears
 * both and requests the file through ConfFact, and OnLoaded turns each kept line's eleven columns
 * into one BuffStateFuncConfig, then reports the table done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A state a buff puts its target in (what it may do, look and scale).
/// </summary>
[Serializable]
public class BuffStateFuncConfig
{
    public int id;
    public int buffStateType;
    public bool canMove;
    public bool attackOwnSide;
    public bool receiveMagicHurt;
    public bool receivePhysicHurt;
    public bool useMagicSkill;
    public bool usePhysicSkill;
    public string stateAniName;
    public double scale;
    public float[] color;

	//--------------------

	static public Dictionary<int, BuffStateFuncConfig> dic = new Dictionary<int, BuffStateFuncConfig>();
	static public List<BuffStateFuncConfig> arr = new List<BuffStateFuncConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"BuffStateFuncConfig.dk", OnLoaded);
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
					// Rows with a last column beginning "1" are dropped.
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				BuffStateFuncConfig data = new BuffStateFuncConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.buffStateType = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				// Each flag is true only for a trimmed "1"; an empty column gives false.
				data.canMove = (strs[2] == string.Empty ? 0 : strs[2].Trim() == "1" ? 1 : 0) != 0;
				data.attackOwnSide = (strs[3] == string.Empty ? 0 : strs[3].Trim() == "1" ? 1 : 0) != 0;
				data.receiveMagicHurt = (strs[4] == string.Empty ? 0 : strs[4].Trim() == "1" ? 1 : 0) != 0;
				data.receivePhysicHurt = (strs[5] == string.Empty ? 0 : strs[5].Trim() == "1" ? 1 : 0) != 0;
				data.useMagicSkill = (strs[6] == string.Empty ? 0 : strs[6].Trim() == "1" ? 1 : 0) != 0;
				data.usePhysicSkill = (strs[7] == string.Empty ? 0 : strs[7].Trim() == "1" ? 1 : 0) != 0;
				data.stateAniName = strs[8];
				// An empty scale column gives 0, not 1.
				data.scale = Convert.ToDouble(strs[9] == string.Empty ? "0" : strs[9].Trim(), CultureInfo.InvariantCulture);
				if (strs[10] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[10].Split(new char[]{','});

				data.color = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					// Invariant culture, so the decimal point is always '.'.
					data.color[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Not reached when a row throws (fewer than 11 columns, bad number, repeated id); the
			// error is logged and ConfFact never counts the table.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
