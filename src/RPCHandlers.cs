using System.Text.Json;

/// <summary>
/// The client's side of the server's messages: a message names its handler, an answer has the
/// name of its request. An error comes as "error" with a TextConfig id or a text.
/// </summary>
static class RPCHandlers
{
    public static void Register()
    {
        App.RPC.RegisterHandler("error", OnError);
        App.RPC.RegisterHandler("playerAuth", OnPlayerAuth);
        App.RPC.RegisterHandler("playerReconnect", OnPlayerReconnect);
        App.RPC.RegisterHandler("playerSyncTime", OnPlayerSyncTime);
    }

    static T Arg<T>(JsonElement arg)
    {
        return arg.Deserialize<T>(RPCMgr.JSON_OPTIONS);
    }

    static void OnError(JsonElement[] args)
    {
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        App.UI.DeActive(FrameID.SLOADING_FRAME);
        App.UI.ErrorMsg(args[0].ValueKind == JsonValueKind.Number ? TextConfig.dic[args[0].GetInt32()].value : args[0].GetString());
    }

    /// <summary>
    /// The account's state: account, player, heroes, item ids and counts, shops, stage groups; the
    /// camps come last.
    /// </summary>
    static void ParseAccount(JsonElement[] args)
    {
        App.Prop.Account.ParseWrap(Arg<AccountWrap>(args[0]));
        App.Prop.Player.ParseWrap(Arg<PlayerWrap>(args[1]));
        foreach (HeroWrap hero in Arg<HeroWrap[]>(args[2]))
        {
            App.Prop.ParseHero(hero);
        }
        int[] itemIDs = Arg<int[]>(args[3]);
        int[] itemCounts = Arg<int[]>(args[4]);
        for (int i = 0; i < itemIDs.Length; i++)
        {
            App.Prop.SetItemCount(itemIDs[i], itemCounts[i]);
        }
        foreach (ShopWrap shop in Arg<ShopWrap[]>(args[5]))
        {
            App.Prop.ParseShop(shop);
        }
        foreach (PVEGroupWrap group in Arg<PVEGroupWrap[]>(args[6]))
        {
            App.Prop.ParsePVEGroup(group);
        }
        foreach (CampTeamWrap camp in Arg<CampTeamWrap[]>(args[args.Length - 1]))
        {
            App.Prop.ParseCampTeam(camp);
        }
    }

    /// <summary>
    /// The account's state, then whether its first (demo) battle is still due: that battle comes
    /// before the hall.
    /// </summary>
    static void OnPlayerAuth(JsonElement[] args)
    {
        ParseAccount(args);
        App.Prop.Account.SaveSetting();
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        App.RPC.Remote.playerSyncTime();
        if (args[7].GetBoolean())
        {
            App.State.SetActive(StateID.BATTLE_PRE_LOAD_STATE);
        }
        else
        {
            HallState.EnterState();
        }
    }

    static void OnPlayerReconnect(JsonElement[] args)
    {
        ParseAccount(args);
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        App.RPC.Remote.playerSyncTime();
        BaseFrame hall = App.UI.GetActivedFrame(FrameID.HALL_FRAME);
        if (hall != null)
        {
            hall.Refresh();
        }
    }

    static void OnPlayerSyncTime(JsonElement[] args)
    {
        App.Clock.ResetSysTimeByUTC(args[0].GetInt64());
    }
}
