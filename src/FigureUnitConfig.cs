/*
 * Loads the FigureUnitConfig.dk table into instances of this class and keeps them in a static list
 * and an id-keyed dictionary. Load empties both collections and hands OnLoaded to ConfFact.ReqConf
 * as the callback for the file text. OnLoaded passes each non-empty line through DesUtil.Decrypt,
 * splits it on commas, converts fields 0 to 23 by position into a new instance, and adds it to
 * both collections. After the last line it calls ConfFact.OnConfLoaded. PostInitDic refills the
 * dictionary from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

[Serializable]
public class FigureUnitConfig
{
    public int id;
    public string name;
    public string desc;
    public string icon;
    public string unitCollectionName;
    public int resType;
    public double uiScale;
    public double battleScale;
    public int[] skillIds;
    public double moveSpeed;
    /// <summary>
    /// Every array field gets one slot per entry in its column, in column order. An empty column
    /// yields a zero-length array, so OnLoaded leaves none of them null.
    /// </summary>
    public int[] unitSize;
    public float[] topAnchor;
    public float[] topLeftAnchor;
    public float[] topRightAnchor;
    public float[] leftAnchor;
    public float[] rightAnchor;
    public float[] midAnchor;
    public int[] unitInitPos;
    public bool canRevive;
    public bool canMove;
    public int[] onlySkillIds;
    public string deadSeName;
    public string heroVoice;
    public bool EPBarColor;

	//--------------------

	static public Dictionary<int, FigureUnitConfig> dic = new Dictionary<int, FigureUnitConfig>();
	/// <summary>
	/// Rows in file order, minus skipped lines. OnLoaded adds to dic before this list, so a row
	/// with a repeated id never gets here from OnLoaded.
	/// </summary>
	static public List<FigureUnitConfig> arr = new List<FigureUnitConfig>();

	//--------------------

	static public void Load()
	{
		// Clearing first lets Load run again; otherwise every id from the previous load would make
		// dic.Add throw.
		dic.Clear();
		arr.Clear();
		
		// OnLoaded is the callback that receives the whole file text.
		ConfFact.ReqConf(@"FigureUnitConfig.dk", OnLoaded);
	}

	//--------------------
	
	static public void PostInitDic()
	{
		// dic must not hold these ids yet. OnLoaded already adds every row to dic, so calling this
		// after it without clearing dic throws on the first item.
		foreach (var item in arr)
			dic.Add(item.id, item);
	}

	//--------------------

	static void OnLoaded(string text)
	{
		// Any exception stops the parse. It is logged, the remaining lines are dropped, rows
		// already added stay in dic and arr, and ConfFact.OnConfLoaded is not called.
		try
		{
			string line = null;
			string[] strs = null;
			string[] subStrs = null;
	
			// Lines are separated by '\n' only, and zero-length lines are skipped before
			// decryption.
			string[] lines = text.Split(new char[]{'\n'});
			for (int k = 0; k < lines.Length; k++)
			{
				line = lines[k];
				if (line.Length <= 0)
					continue;

				// Each line is decrypted on its own, so the text must hold one encrypted record
				// per line.
				strs = DesUtil.Decrypt(line).Split(new char[]{','});
				if (strs.Length > 0)
				{
					// A row whose last field starts with "1" is left out of both collections. The
					// check reads whatever field comes last, even one beyond index 23.
					string tmpStr = strs[strs.Length - 1];
					if (tmpStr.StartsWith("1"))
						continue;
				}
				for (int i = 0; i < strs.Length; i ++)
				{
					strs[i] = strs[i].Replace("\\u2c", ",");
				}

				FigureUnitConfig data = new FigureUnitConfig();
				// An empty field reads as 0. Text that is not a number throws FormatException, and
				// a row with fewer than 24 fields throws IndexOutOfRangeException; either one ends
				// the parse through the catch below.
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.name = strs[1];
				data.desc = strs[2];
				data.icon = strs[3];
				data.unitCollectionName = strs[4];
				data.resType = Convert.ToInt32(strs[5] == string.Empty ? "0" : strs[5].Trim());
				// Parsed with the invariant culture, so "1.5" reads as 1.5 even where the device
				// uses a decimal comma.
				data.uiScale = Convert.ToDouble(strs[6] == string.Empty ? "0" : strs[6].Trim(), CultureInfo.InvariantCulture);
				data.battleScale = Convert.ToDouble(strs[7] == string.Empty ? "0" : strs[7].Trim(), CultureInfo.InvariantCulture);
				// List column: split on commas, and an empty entry leaves its slot at 0, so "3,,5"
				// gives [3, 0, 5] with length 3.
				if (strs[8] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[8].Split(new char[]{','});

				data.skillIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.skillIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.moveSpeed = Convert.ToDouble(strs[9] == string.Empty ? "0" : strs[9].Trim(), CultureInfo.InvariantCulture);
				if (strs[10] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[10].Split(new char[]{','});

				data.unitSize = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.unitSize[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				if (strs[11] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[11].Split(new char[]{','});

				data.topAnchor = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.topAnchor[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[12] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[12].Split(new char[]{','});

				data.topLeftAnchor = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.topLeftAnchor[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[13] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[13].Split(new char[]{','});

				data.topRightAnchor = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.topRightAnchor[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[14] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[14].Split(new char[]{','});

				data.leftAnchor = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.leftAnchor[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[15] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[15].Split(new char[]{','});

				data.rightAnchor = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.rightAnchor[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[16] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[16].Split(new char[]{','});

				data.midAnchor = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.midAnchor[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[17] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[17].Split(new char[]{','});

				data.unitInitPos = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.unitInitPos[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				// True only if the trimmed field is exactly "1". "0", "2", "true" or an empty
				// field all give false.
				data.canRevive = (strs[18] == string.Empty ? 0 : strs[18].Trim() == "1" ? 1 : 0) != 0;
				data.canMove = (strs[19] == string.Empty ? 0 : strs[19].Trim() == "1" ? 1 : 0) != 0;
				if (strs[20] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[20].Split(new char[]{','});

				data.onlySkillIds = new int[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.onlySkillIds[i] = Convert.ToInt32(subStrs[i].Trim());
				}
				data.deadSeName = strs[21];
				data.heroVoice = strs[22];
				data.EPBarColor = (strs[23] == string.Empty ? 0 : strs[23].Trim() == "1" ? 1 : 0) != 0;
				// A repeated id makes Add throw before arr.Add runs, so that row ends up in
				// neither collection and parsing stops.
				dic.Add(data.id, data);
				arr.Add(data);
			}
			// Reached only after every line has parsed without an exception.
			ConfFact.OnConfLoaded();
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
		}
	}
}
