using System.Text.Json;

/// <summary>
/// Answers to the PVE battle's requests: a won stage's bonus, then the result screen.
/// </summary>
static class BattleRPCHandlers
{
    public static void Register()
    {
        App.RPC.RegisterHandler("pveBattleWin", OnPveBattleWin);
    }

    /// <summary>
    /// [player, item ids, item counts held, stage group or null]: the coins and items got go to the
    /// battle's result, the player is updated (BattleWinFrame reads its EXP with the bonus in), then
    /// the result screen opens.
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
            state.ItemsGotten.Add(new ItemProp(itemIDs[i], itemCounts[i] - (had != null ? had.Count : 0)));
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
