using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>
/// Answers to the PVE battle's requests: the stage's start with its drops, a won stage's bonus,
/// then the result screen.
/// </summary>
static class BattleRPCHandlers
{
    public static void Register()
    {
        App.RPC.RegisterHandler("pveBattleStart", OnPveBattleStart);
        App.RPC.RegisterHandler("pveBattleWin", OnPveBattleWin);
    }

    /// <summary>
    /// [pveID, hero uids, bonus]: the stage's map and both teams' figures load, then the battle
    /// starts, its monsters carrying the drops the server decided. The battle spends copies of the
    /// heroes (full HP, zero EP), not the account's own.
    /// </summary>
    static void OnPveBattleStart(JsonElement[] args)
    {
        int pveID = args[0].GetInt32();
        long[] uids = args[1].Deserialize<long[]>(RPCMgr.JSON_OPTIONS);
        BattleBonusWrap bonus = args[2].Deserialize<BattleBonusWrap>(RPCMgr.JSON_OPTIONS);
        List<HeroProp> heros = uids.Select(uid => App.Prop.GetHeroByUID(uid).Clone() as HeroProp).ToList();
        BattleSceneMgr.LoadBattleMap(PVEConfig.dic[pveID].sceneId, 1);
        PreLoaderMgr.LoadOwnUnit(uids, null);
        PreLoaderMgr.LoadEnemyUnit(pveID, 1, null);
        PreLoaderMgr.EnterBattle(() =>
        {
            (App.State.SetActive(StateID.BATTLE_STATE) as BattleState).StartBattle(pveID, heros, bonus);
        });
    }

    /// <summary>
    /// [player, item ids, item counts held, stage group or null]: the coins and items got go to the
    /// battle's result (less the drops the dead monsters listed there), the player is updated
    /// (BattleWinFrame reads its EXP with the bonus in), then the result screen opens.
    /// </summary>
    static void OnPveBattleWin(JsonElement[] args)
    {
        BattleState state = App.State.GetState(StateID.BATTLE_STATE) as BattleState;
        PlayerWrap player = args[0].Deserialize<PlayerWrap>(RPCMgr.JSON_OPTIONS);
        state.CoinGotten = player.coin - App.Prop.Player.Coin;
        App.Prop.Player.ParseWrap(player);
        int[] itemIDs = args[1].Deserialize<int[]>(RPCMgr.JSON_OPTIONS);
        int[] itemCounts = args[2].Deserialize<int[]>(RPCMgr.JSON_OPTIONS);
        for (int i = 0; i < itemIDs.Length; i++)
        {
            ItemProp had = App.Prop.GetItemByID(itemIDs[i]);
            int id = itemIDs[i], dropped = state.ItemsGotten.Where(item => item.ID == id).Sum(item => item.Count);
            state.ItemsGotten.Add(new ItemProp(id, itemCounts[i] - (had != null ? had.Count : 0) - dropped));
            App.Prop.SetItemCount(itemIDs[i], itemCounts[i]);
        }
        if (args[3].ValueKind == JsonValueKind.Object)
        {
            App.Prop.ParsePVEGroup(args[3].Deserialize<PVEGroupWrap>(RPCMgr.JSON_OPTIONS));
        }
        BattleFrame frame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        if (frame != null)
        {
            frame.OnBattleEnd(true);
        }
    }
}
