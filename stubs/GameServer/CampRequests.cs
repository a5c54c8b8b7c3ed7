// Stand-in for the game server: the expedition (camp) battles; each account's camp teams, their cleared state and the heroes' camp HP/EP
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace GameServer
{
	public partial class Requests
	{
		static readonly ConditionalWeakTable<Account, List<CampTeamWrap>> s_Camps = new ConditionalWeakTable<Account, List<CampTeamWrap>>();

		/// <summary>An account's camps, one per CampConfig row: its team (an ArenaRobotConfig row of robots, at full HP) and its award, from the row's server columns.</summary>
		public static List<CampTeamWrap> Camps(Server server, Account account)
		{
			return s_Camps.GetValue(account, acc => server.Tables.Rows("CampConfig").Select(conf =>
			{
				int campID = Tables.Int(conf[0]);
				int[] robots = Tables.Ints(server.Tables.Row("ArenaRobotConfig", Tables.Int(conf[2]))[1]);
				string[] leader = server.Tables.Row("HeroConfig", Tables.Int(server.Tables.Row("RobotConfig", robots[0])[1]));
				return new CampTeamWrap
				{
					campID = campID,
					name = leader[1],
					icon = server.Tables.Row("FigureUnitConfig", Tables.Int(leader[7]))[3],
					awardIDs = Tables.Ints(conf[3]),
					awardCounts = Tables.Ints(conf[4]),
					heros = robots.Select((robotID, i) => Robot(server, robotID, -(campID * 100 + i + 1))).ToArray(),
				};
			}).ToList());
		}

		static HeroWrap Robot(Server server, int robotID, long uid)
		{
			string[] robot = server.Tables.Row("RobotConfig", robotID);
			return new HeroWrap
			{
				uid = uid,
				hero_id = Tables.Int(robot[1]),
				hero_exp = Tables.Int(server.Tables.Row("HeroLevelConfig", Tables.Int(robot[2]))[1]),
				grade = Tables.Int(robot[3]),
				star = Tables.Int(robot[4]),
				skillIDs = Tables.Ints(robot[6]),
				skillLvs = Tables.Ints(robot[7]),
				campHP = 1,
				campEP = 0,
			};
		}

		// (campID, heroUIDs): the chosen heroes with their camp HP/EP and the camp's team; a cleared camp or a fallen hero is refused
		[NeedAccount]
		public void campBattleStart(JsonElement[] a)
		{
			CampTeamWrap camp = Camps(S, A).Find(c => c.campID == a[0].GetInt32());
			HeroWrap[] heros = a[1].EnumerateArray().Select(uid => A.Heros.Find(h => h.uid == uid.GetInt64())).ToArray();
			if (camp == null || camp.cleared) { Error("camp not open"); return; }
			if (heros.Length == 0 || heros.Any(h => h == null || h.campHP <= 0)) { Error("hero cannot fight"); return; }
			Answer("campBattleStart", heros, camp);
		}

		// (campID, isWin, leftUIDs, leftHPRates, leftEPRates, rightUIDs, rightHPRates, rightEPRates):
		// keeps both sides' HP/EP rates and a win clears the camp and pays its award (by its type); answers the camp and the account's heroes
		[NeedAccount]
		public void campBattleEnd(JsonElement[] a)
		{
			CampTeamWrap camp = Camps(S, A).Find(c => c.campID == a[0].GetInt32());
			if (camp == null) { Error("no camp " + a[0].GetInt32()); return; }
			Keep(a[2], a[3], a[4], A.Heros);
			Keep(a[5], a[6], a[7], camp.heros);
			if (a[1].GetBoolean() && !camp.cleared)
			{
				camp.cleared = true;
				Pay(camp.awardIDs[0], camp.awardCounts[0]);
			}
			Answer("campBattleEnd", camp, A.Heros.ToArray(), A.Player);
		}

		static void Keep(JsonElement uids, JsonElement hpRates, JsonElement epRates, IEnumerable<HeroWrap> heros)
		{
			long[] u = uids.Deserialize<long[]>();
			double[] hp = hpRates.Deserialize<double[]>(), ep = epRates.Deserialize<double[]>();
			foreach (HeroWrap hero in heros)
			{
				int i = System.Array.IndexOf(u, hero.uid);
				if (i < 0) continue;
				hero.campHP = hp[i];
				hero.campEP = ep[i];
			}
		}
	}
}
