using System.Text.Json;

/// <summary>
/// Answers to the hall's requests (vigor, coins, shop, synthesis, head icon): each fills App.Prop
/// from what the server sent and refreshes the screens that show it.
/// </summary>
static class HallRPCHandlers
{
    public static void Register()
    {
        App.RPC.RegisterHandler("buyEnergy", OnBuyEnergy);
        App.RPC.RegisterHandler("buyCoin", OnBuyCoin);
        App.RPC.RegisterHandler("buyShopItem", OnBuyShopItem);
        App.RPC.RegisterHandler("itemSynthesis", OnItemSynthesis);
        App.RPC.RegisterHandler("playerResetIcon", OnPlayerResetIcon);
    }

    /// <summary>
    /// [player]
    /// </summary>
    static void OnBuyEnergy(JsonElement[] args)
    {
        ParsePlayer(args[0]);
    }

    /// <summary>
    /// [player, coinGet, crit]
    /// </summary>
    static void OnBuyCoin(JsonElement[] args)
    {
        ParsePlayer(args[0]);
        (App.UI.GetFrame(FrameID.MAKE_COIN_FRAME) as MakeCoinFrame).ShowGet(args[1].GetInt32(), args[2].GetInt32());
    }

    /// <summary>
    /// [player, shop, itemID, count]
    /// </summary>
    static void OnBuyShopItem(JsonElement[] args)
    {
        ParsePlayer(args[0]);
        App.Prop.ParseShop(args[1].Deserialize<ShopWrap>(RPCMgr.JSON_OPTIONS));
        App.Prop.SetItemCount(args[2].GetInt32(), args[3].GetInt32());
        App.UI.DeActive(FrameID.BUY_HINT_FRAME);
        RefreshActived(FrameID.SHOP_FRAME);
    }

    /// <summary>
    /// [player, srcItemID, srcCount, destItemID, destCount]
    /// </summary>
    static void OnItemSynthesis(JsonElement[] args)
    {
        ParsePlayer(args[0]);
        App.Prop.SetItemCount(args[1].GetInt32(), args[2].GetInt32());
        App.Prop.SetItemCount(args[3].GetInt32(), args[4].GetInt32());
        (App.UI.GetFrame(FrameID.COMPOSE_HINT_FRAME) as ComposeHintFrame).PlayMix(args[1].GetInt32());
        RefreshActived(FrameID.ITEM_BAG_FRAME);
    }

    /// <summary>
    /// [icon]
    /// </summary>
    static void OnPlayerResetIcon(JsonElement[] args)
    {
        App.Prop.Player.Icon = args[0].GetString();
        (App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame).SetPlayerIcon(App.Prop.Player.Icon);
        RefreshActived(FrameID.PLAYER_INFO_FRAME);
    }

    static void ParsePlayer(JsonElement player)
    {
        App.Prop.Player.ParseWrap(player.Deserialize<PlayerWrap>(RPCMgr.JSON_OPTIONS));
        RefreshActived(FrameID.HALL_FRAME);
    }

    static void RefreshActived(FrameID id)
    {
        BaseFrame frame = App.UI.GetActivedFrame(id);
        if (frame != null)
        {
            frame.Refresh();
        }
    }
}
