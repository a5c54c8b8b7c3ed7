// Stand-in for the game server: one account's state, kept in memory (player, heroes, items, shops, stage groups)
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class Account
	{
		public long UID;
		public string Name;     // the platform uid it signs in with
		public PlayerWrap Player;
		public List<HeroWrap> Heros = new List<HeroWrap>();
		public Dictionary<int, int> Items = new Dictionary<int, int>();
		public List<ShopWrap> Shops = new List<ShopWrap>();
		public List<PVEGroupWrap> Groups = new List<PVEGroupWrap>();
		public bool FirstBattle;   // the first (demo) battle is still due
		public DateTime Day;       // the game day the daily counts belong to
		public int DropsPVE;       // the stage the last pveBattleStart began, and the drops it decided: its win grants them
		public BattleBonusWrap Drops;

		/// <summary>A new account: PlayerInitConfig row 0 (heroIDs, coin, gold, vigor), the server's start level, the first hero's face as icon.</summary>
		public static Account Create(Server server, string name, long uid)
		{
			string[] init = server.Tables.Row("PlayerInitConfig", 0);
			int[] heroIDs = Tables.Ints(init[1]);
			Account account = new Account { UID = uid, Name = name, FirstBattle = server.FirstBattle };
			account.Player = new PlayerWrap
			{
				name = name,
				exp = Tables.Int(server.Tables.Row("LevelConfig", server.StartLevel)[1]),
				icon = heroIDs.Length > 0 ? server.Tables.Row("FigureUnitConfig", Tables.Int(server.Tables.Row("HeroConfig", heroIDs[0])[7]))[3] : "",
				coin = Tables.Int(init[2]),
				gold = Tables.Int(init[3]),
				vigor = Tables.Int(init[4]),
				vigorTime = Server.NowMillis(),
			};
			foreach (int heroID in heroIDs) account.AddHero(server, heroID);
			account.Shops = Requests.NewShops(server);
			return account;
		}

		/// <summary>A new hero at grade 1, its config's first star, its skills at level 1.</summary>
		public HeroWrap AddHero(Server server, int heroID)
		{
			string[] conf = server.Tables.Row("HeroConfig", heroID);
			int[] skills = new[] { Tables.Int(conf[10]) }.Concat(Tables.Ints(conf[11])).Where(id => id > 0).ToArray();
			HeroWrap hero = new HeroWrap
			{
				uid = UID * 1000 + Heros.Count + 1,
				hero_id = heroID,
				grade = 1,
				star = Tables.Int(conf[12]),
				skillIDs = skills,
				skillLvs = skills.Select(id => 1).ToArray(),
				campHP = 1,
				campEP = 0,
			};
			Heros.Add(hero);
			return hero;
		}

		public AccountWrap Wrap() => new AccountWrap { uid = UID, name = Name, attachName = "" };

		/// <summary>What playerAuth and playerReconnect answer: account, player, heroes, item ids and counts, shops, stage groups.</summary>
		public object[] State() => new object[] { Wrap(), Player, Heros.ToArray(), Items.Keys.ToArray(), Items.Values.ToArray(), Shops.ToArray(), Groups.ToArray() };
	}
}
