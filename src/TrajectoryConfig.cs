/*
 * Loads the trajectory table into arr and into dic keyed by id. Each row gives a type, speed,
 * acceleration, delay, rotation flag, two float offset lists and a use-target-position value. Load
 * clears both and requests the file through ConfFact. OnLoaded parses each decrypted line and
 * finishes with ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A bullet trajectory: kind, speed, acceleration, delay and offsets.
/// </summary>
[Serializable]
public class TrajectoryConfig
{
    public int id;
    public int trajectoryTypeId;
    public float trajectorySpeed;
    public float acc;
    public double delayTime;
    public bool rotation;
    public float[] targetPosOffset;
    public float[] beginPosOffset;
    public int useTargetPos;

	//--------------------

	static public Dictionary<int, TrajectoryConfig> dic = new Dictionary<int, TrajectoryConfig>();
	static public List<TrajectoryConfig> arr = new List<TrajectoryConfig>();

	//--------------------

	static public void Load()
	{
		dic.Clear();
		arr.Clear();
		
		ConfFact.ReqConf(@"TrajectoryConfig.dk", OnLoaded);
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

				TrajectoryConfig data = new TrajectoryConfig();
				data.id = Convert.ToInt32(strs[0] == string.Empty ? "0" : strs[0].Trim());
				data.trajectoryTypeId = Convert.ToInt32(strs[1] == string.Empty ? "0" : strs[1].Trim());
				data.trajectorySpeed = Convert.ToSingle(strs[2] == string.Empty ? "0" : strs[2].Trim(), CultureInfo.InvariantCulture);
				data.acc = Convert.ToSingle(strs[3] == string.Empty ? "0" : strs[3].Trim(), CultureInfo.InvariantCulture);
				data.delayTime = Convert.ToDouble(strs[4] == string.Empty ? "0" : strs[4].Trim(), CultureInfo.InvariantCulture);
				// Only the exact text "1" after trimming gives true; "0", "2", "true" or an empty
				// field all give false.
				data.rotation = (strs[5] == string.Empty ? 0 : strs[5].Trim() == "1" ? 1 : 0) != 0;
				if (strs[6] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[6].Split(new char[]{','});

				data.targetPosOffset = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					// An empty item, as in "1,,2", leaves its slot at 0 and keeps the array
					// length, giving {1, 0, 2}.
					if (subStrs[i] == string.Empty)
						continue;
					
					data.targetPosOffset[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (strs[7] == string.Empty)
					subStrs = new string[0];
				else
					subStrs = strs[7].Split(new char[]{','});

				// beginPosOffset follows the same rules as targetPosOffset.
				data.beginPosOffset = new float[subStrs.Length];
				for (int i = 0; i < subStrs.Length; i++)
				{
					if (subStrs[i] == string.Empty)
						continue;
					
					data.beginPosOffset[i] = Convert.ToSingle(subStrs[i].Trim(), CultureInfo.InvariantCulture);
				}
				// A row with fewer than nine fields throws here or earlier; the catch logs it and
				// the rows before stay loaded.
				data.useTargetPos = Convert.ToInt32(strs[8] == string.Empty ? "0" : strs[8].Trim());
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
