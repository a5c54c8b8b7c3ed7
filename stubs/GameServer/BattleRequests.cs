// Stand-in for the game server: the PVE battle's start (its monsters' drops) and end (a won stage's bonus and drops, its vigor, its group's daily tries and cooldown)
using System;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Requests
	{
		const int EXP = 1;   // PlayerProp.AwardType; HERO_EXP (2) has no team to go to: the request names none

		// the game day (05:00 to 05:00, UTC+8 as the client's clock) a UTC ms time falls in
		static DateTime GameDay(long utcMs) => DateTimeOffset.FromUnixTimeMilliseconds(utcMs).UtcDateTime.AddHours(8 - 5).Date;

		// the stage's PVEConfig row, or null once "no stage" is answered
		string[] Stage(int pveID)
		{
			string[] pve = S.Tables.Rows("PVEConfig").FirstOrDefault(r => Tables.Int(r[0]) == pveID);
			if (pve == null) Error("no stage " + pveID);
			return pve;
		}

		// (pveID, heroUIDs): the stage's drops, the items its hint screen shows (PVEConfig's hintItemIDs) one each, dealt over
		// its monsters in wave order; the account keeps them for the stage's win (a lost stage sends none: they are not granted)
		[NeedAccount]
		public void pveBattleStart(JsonElement[] a)
		{
			int pveID = a[0].GetInt32();
			string[] pve = Stage(pveID);
			if (pve == null) return;
			var monsters = new[] { 1, 2, 3 }.SelectMany(wave => Tables.Ints(pve[wave + 2]).Select((id, i) => new { wave, i })).ToArray();
			A.DropsPVE = pveID;
			A.Drops = new BattleBonusWrap
			{
				monsterBonus = Tables.Ints(pve[15]).Select((item, i) => new MonsterBonusWrap
				{
					waveIdx = monsters[i % monsters.Length].wave,
					monsterIdx = monsters[i % monsters.Length].i,
					itemIDs = new[] { item },
					itemCounts = new[] { 1 },
				}).ToArray(),
			};
			Answer("pveBattleStart", pveID, a[1].Deserialize<long[]>(), A.Drops);
		}

		// one award by its type (PlayerProp.AwardType), an id above CAMP_SCORE being an item
		void Pay(int id, int count)
		{
			if (id == EXP) A.Player.exp += count;
			else if (id == COIN) A.Player.coin += count;
			else if (id == GOLD) A.Player.gold += count;
			else if (id > CAMP_SCORE) A.Items[id] = (A.Items.TryGetValue(id, out int have) ? have : 0) + count;
		}

		// (pveID, winStar): a won stage, within its level, its group's open days, tries and cooldown, for its vigor;
		// grants PVEConfig's bonus (exp, coin, gold, items), the coins its monsters drop and the items its start decided; answers the player,
		// the ids and counts of the items got (the counts now held), and the stage group's record (null for a chapter)
		[NeedAccount]
		public void pveBattleWin(JsonElement[] a)
		{
			int pveID = a[0].GetInt32();
			string[] pve = Stage(pveID);
			if (pve == null) return;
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

			int[] ids = Tables.Ints(pve[8]), counts = Tables.Ints(pve[9]);
			for (int i = 0; i < ids.Length; i++) Pay(ids[i], counts[i]);
			foreach (int wave in new[] { 3, 4, 5 })
				foreach (int monster in Tables.Ints(pve[wave]))
					p.coin += Tables.Int(S.Tables.Row("MonsterConfig", monster)[13]);
			MonsterBonusWrap[] drops = A.DropsPVE == pveID && A.Drops != null ? A.Drops.monsterBonus : new MonsterBonusWrap[0];
			foreach (MonsterBonusWrap drop in drops)
				for (int i = 0; i < drop.itemIDs.Length; i++) Pay(drop.itemIDs[i], drop.itemCounts[i]);
			A.Drops = null;
			int[] got = ids.Concat(drops.SelectMany(d => d.itemIDs)).Where(id => id > CAMP_SCORE).Distinct().ToArray();
			if (record != null)
			{
				record.dailyCount++;
				record.lastTime = now;
			}
			Answer("pveBattleWin", p, got, got.Select(id => A.Items[id]).ToArray(), record);
		}
	}
}
