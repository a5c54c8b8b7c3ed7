// Stand-in for the game server: the hall's requests (buy vigor and coins, shop goods, item synthesis, head icon)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Requests
	{
		const int COIN = 3, GOLD = 4, PVP_SCORE = 5, CAMP_SCORE = 6;   // PlayerProp.AwardType

		/// <summary>A new account's shops (ShopProp.ShopType ids), their goods the ShopGoods rows (uid, shopID, item, award type, counts, price):
		/// the normal shop always open, the goblin merchant for an hour from now, the black market already gone.</summary>
		public static List<ShopWrap> NewShops(Server server)
		{
			long now = Server.NowMillis();
			return new[] { 1, 2, 3 }.Select(shopID => new ShopWrap
			{
				shopID = shopID,
				closeTime = shopID == 1 ? 0 : shopID == 2 ? now + 3600000 : now,
				goods = server.Tables.Rows("ShopGoods").Where(r => Tables.Int(r[1]) == shopID).Select(r => new CommodityWrap
				{
					uid = Tables.Int(r[0]), item_id = Tables.Int(r[2]), award_type = Tables.Int(r[3]), counts = Tables.Int(r[4]), price = Tables.Int(r[5]),
				}).ToArray(),
			}).ToList();
		}

		int Level => S.Tables.Rows("LevelConfig").Where(r => A.Player.exp >= Tables.Int(r[1])).Select(r => Tables.Int(r[0])).DefaultIfEmpty(1).Max();
		string[] VIP => S.Tables.Row("VIPConfig", A.Player.vip);
		// PurchaseConfig's tier for the buys made today, the last tier past the end
		string[] Purchase(int count) => S.Tables.Row("PurchaseConfig", Math.Min(count, S.Tables.Rows("PurchaseConfig").Count() - 1));
		string Text(int id) => S.Tables.Row("TextConfig", id)[1];

		// (): a level's full vigor bar for PurchaseConfig's energyPrice, within the VIP row's daily vigorCount
		[NeedAccount]
		public void buyEnergy(JsonElement[] a)
		{
			RollDay();
			PlayerWrap p = A.Player;
			int price = Tables.Int(Purchase(p.dailyVigor)[1]);
			if (p.dailyVigor >= Tables.Int(VIP[1])) { Error(string.Format(Text(2012), p.dailyVigor)); return; }
			if (p.gold < price) { Error("钻石不足"); return; }
			int max = Tables.Int(S.Tables.Row("LevelConfig", Level)[3]);
			long now = Server.NowMillis(), step = Tables.Int(S.Tables.Row("SysTimeConfig", 0)[1]) * 1000L;
			// the points regained so far are counted in; the running countdown goes on unless the bar was full
			int regained = p.vigor >= max ? 0 : (int)Math.Min(max - p.vigor, (now - p.vigorTime) / step);
			p.vigorTime = p.vigor + regained >= max ? now : p.vigorTime + regained * step;
			p.vigor += regained + max;
			p.gold -= price;
			p.dailyVigor++;
			Answer("buyEnergy", p);
		}

		// (): GoldFingerConfig's coins (goldReward + level * rewardLvEx) for PurchaseConfig's goldFinger, within the VIP row's daily coinCount
		[NeedAccount]
		public void buyCoin(JsonElement[] a)
		{
			RollDay();
			PlayerWrap p = A.Player;
			int price = Tables.Int(Purchase(p.dailyCoin)[2]);
			if (p.dailyCoin >= Tables.Int(VIP[2])) { Error("今日点金次数已用完"); return; }
			if (p.gold < price) { Error("钻石不足"); return; }
			string[] finger = S.Tables.Row("GoldFingerConfig", Math.Min(p.dailyCoin + 1, S.Tables.Rows("GoldFingerConfig").Count()));
			int coin = Tables.Int(finger[1]) + Level * Tables.Int(finger[2]);
			p.gold -= price;
			p.coin += coin;
			p.dailyCoin++;
			// no table gives a crit chance: never a crit
			Answer("buyCoin", p, coin, 0);
		}

		// (shopID, goodUID): the good's counts of its item for its price in its currency, while the shop is open
		[NeedAccount]
		public void buyShopItem(JsonElement[] a)
		{
			PlayerWrap p = A.Player;
			ShopWrap shop = A.Shops.FirstOrDefault(s => s.shopID == a[0].GetInt32());
			if (shop == null || shop.closeTime > 0 && shop.closeTime <= Server.NowMillis()) { Error(306); return; }
			CommodityWrap good = shop.goods.FirstOrDefault(g => g.uid == a[1].GetInt64());
			if (good == null) { Error("没有该商品"); return; }
			int have = good.award_type == COIN ? p.coin : good.award_type == GOLD ? p.gold : good.award_type == PVP_SCORE ? p.pvpScore : good.award_type == CAMP_SCORE ? p.campScore : -1;
			if (have < 0) { Error("未知货币"); return; }
			if (have < good.price) { Error(good.award_type == COIN ? "金币不足" : good.award_type == GOLD ? "钻石不足" : good.award_type == PVP_SCORE ? Text(502) : Text(503)); return; }
			if (good.award_type == COIN) p.coin -= good.price;
			else if (good.award_type == GOLD) p.gold -= good.price;
			else if (good.award_type == PVP_SCORE) p.pvpScore -= good.price;
			else p.campScore -= good.price;
			A.Items[good.item_id] = A.Items.GetValueOrDefault(good.item_id) + good.counts;
			Answer("buyShopItem", p, shop, good.item_id, A.Items[good.item_id]);
		}

		// (targetItemID): ItemConfig's mixRequreCounts[0] of mixRequreIDs[0] and mixCost coins make one target item
		[NeedAccount]
		public void itemSynthesis(JsonElement[] a)
		{
			PlayerWrap p = A.Player;
			int target = a[0].GetInt32();
			string[] conf = S.Tables.Rows("ItemConfig").FirstOrDefault(r => Tables.Int(r[0]) == target);
			int[] srcIDs = conf == null ? new int[0] : Tables.Ints(conf[5]);
			if (srcIDs.Length == 0) { Error("该物品不能合成"); return; }
			int src = srcIDs[0], need = Tables.Ints(conf[6])[0], cost = Tables.Int(conf[7]);
			if (A.Items.GetValueOrDefault(src) < need) { Error("碎片不足"); return; }
			if (p.coin < cost) { Error("金币不足"); return; }
			p.coin -= cost;
			A.Items[src] -= need;
			if (A.Items[src] == 0) A.Items.Remove(src);
			A.Items[target] = A.Items.GetValueOrDefault(target) + 1;
			Answer("itemSynthesis", p, src, A.Items.GetValueOrDefault(src), target, A.Items[target]);
		}

		// (icon): the figure icon of one of the account's heroes
		[NeedAccount]
		public void playerResetIcon(JsonElement[] a)
		{
			string icon = a[0].GetString();
			if (!A.Heros.Any(h => S.Tables.Row("FigureUnitConfig", Tables.Int(S.Tables.Row("HeroConfig", h.hero_id)[7]))[3] == icon)) { Error("没有该英雄"); return; }
			A.Player.icon = icon;
			Answer("playerResetIcon", icon);
		}
	}
}
