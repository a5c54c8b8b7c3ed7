// Stand-in for the game server: the PVE battle's end (a won stage's bonus, its vigor, its group's daily tries and cooldown)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Requests
	{
		const int EXP = 1;   // PlayerProp.AwardType; HERO_EXP (2) has no team to go to: the request names none

		// the game day (05:00 to 05:00, UTC+8 as the client's clock) a UTC ms time falls in
		static DateTime GameDay(long utcMs) => DateTimeOffset.FromUnixTimeMilliseconds(utcMs).UtcDateTime.AddHours(8 - 5).Date;

		// (pveID, winStar): a won stage, within its level, its group's open days, tries and cooldown, for its vigor;
		// grants PVEConfig's bonus (exp, coin, gold, items) and the coins its monsters drop; answers the player,
		// the ids and counts of the items got (the counts now held), and the stage group's record (null for a chapter)
		[NeedAccount]
		public void pveBattleWin(JsonElement[] a)
		{
			int pveID = a[0].GetInt32();
			if (!S.Tables.Rows("PVEConfig").Any(r => Tables.Int(r[0]) == pveID)) { Error("no stage " + pveID); return; }
			string[] pve = S.Tables.Row("PVEConfig", pveID);
			string[] group = S.Tables.Row("PVEGroupConfig", Tables.Int(pve[14]));
			PlayerWrap p = A.Player;
			long now = Server.NowMillis();
			if (Level < Tables.Int(pve[6])) { Error(string.Format(Text(2201), Tables.Int(pve[6]))); return; }

			PVEGroupWrap record = null;
			int dailyLimit = Tables.Int(group[4]);
			if (dailyLimit > 0)
			{
				int[] week = Tables.Ints(group[2]);
				int today = (int)GameDay(now).DayOfWeek;
				if (week.Length > 0 && !week.Contains(today == 0 ? 7 : today)) { Error(string.Format(Text(2200), string.Join(",", week))); return; }
				record = A.Groups.Find(g => g.groupID == Tables.Int(group[0]));
				if (record == null) A.Groups.Add(record = new PVEGroupWrap { groupID = Tables.Int(group[0]) });
				if (GameDay(record.lastTime) != GameDay(now)) record.dailyCount = 0;
				if (record.dailyCount >= dailyLimit) { Error(2202); return; }
				if (now - record.lastTime < Tables.Int(group[5]) * 1000L) { Error(2203); return; }
			}

			// vigor regained since it was counted, as the client counts it, then the stage's cost
			int max = Tables.Int(S.Tables.Row("LevelConfig", Level)[3]), cost = Tables.Int(pve[7]);
			long step = Tables.Int(S.Tables.Row("SysTimeConfig", 0)[1]) * 1000L;
			int regained = p.vigor >= max ? 0 : (int)Math.Min(max - p.vigor, (now - p.vigorTime) / step);
			if (p.vigor + regained < cost) { Error("体力不足"); return; }
			p.vigorTime = p.vigor + regained >= max ? now : p.vigorTime + regained * step;
			p.vigor += regained - cost;

			Dictionary<int, int> items = new Dictionary<int, int>();
			int[] ids = Tables.Ints(pve[8]), counts = Tables.Ints(pve[9]);
			for (int i = 0; i < ids.Length; i++)
			{
				if (ids[i] == EXP) p.exp += counts[i];
				else if (ids[i] == COIN) p.coin += counts[i];
				else if (ids[i] == GOLD) p.gold += counts[i];
				else if (ids[i] > CAMP_SCORE) items[ids[i]] = (A.Items.TryGetValue(ids[i], out int have) ? have : 0) + counts[i];
			}
			foreach (int wave in new[] { 3, 4, 5 })
				foreach (int monster in Tables.Ints(pve[wave]))
					p.coin += Tables.Int(S.Tables.Row("MonsterConfig", monster)[13]);
			foreach (var item in items) A.Items[item.Key] = item.Value;
			if (record != null)
			{
				record.dailyCount++;
				record.lastTime = now;
			}
			Answer("pveBattleWin", p, items.Keys.ToArray(), items.Values.ToArray(), record);
		}
	}
}
