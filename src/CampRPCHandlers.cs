using System.Linq;
using System.Text.Json;

/// <summary>
/// Answers to the expedition's requests: the camp battle's start, and its end with what the server
/// keeps (the camp's cleared state, the heroes' camp HP/EP, the award).
/// </summary>
static class CampRPCHandlers
{
    public static void Register()
    {
        App.RPC.RegisterHandler("campBattleStart", OnCampBattleStart);
        App.RPC.RegisterHandler("campBattleEnd", OnCampBattleEnd);
    }

    /// <summary>
    /// [heros, camp]: both teams' figures load, then the battle starts.
    /// </summary>
    static void OnCampBattleStart(JsonElement[] args)
    {
        HeroWrap[] heros = args[0].Deserialize<HeroWrap[]>(RPCMgr.JSON_OPTIONS);
        CampTeamWrap camp = args[1].Deserialize<CampTeamWrap>(RPCMgr.JSON_OPTIONS);
        PreLoaderMgr.LoadUnit(heros.Select(h => h.hero_id).ToArray(), UnitPropType.Hero, null);
        PreLoaderMgr.LoadUnit(camp.heros.Select(h => h.hero_id).ToArray(), UnitPropType.Enemy, null);
        PreLoaderMgr.EnterBattle(() =>
        {
            (App.State.SetActive(StateID.BATTLE_STATE) as BattleState).StartBattle(heros, camp);
        });
    }

    /// <summary>
    /// [camp, heros, player]: the coins the camp paid go to the battle's result, whose screen, opened
    /// when the battle was won, shows them.
    /// </summary>
    static void OnCampBattleEnd(JsonElement[] args)
    {
        App.Prop.ParseCampTeam(args[0].Deserialize<CampTeamWrap>(RPCMgr.JSON_OPTIONS));
        foreach (HeroWrap hero in args[1].Deserialize<HeroWrap[]>(RPCMgr.JSON_OPTIONS))
        {
            App.Prop.ParseHero(hero);
        }
        PlayerWrap player = args[2].Deserialize<PlayerWrap>(RPCMgr.JSON_OPTIONS);
        (App.State.GetState(StateID.BATTLE_STATE) as BattleState).CoinGotten = player.coin - App.Prop.Player.Coin;
        App.Prop.Player.ParseWrap(player);
        BaseFrame win = App.UI.GetActivedFrame(FrameID.BATTLE_WIN_FRAME);
        if (win != null)
        {
            win.Refresh();
        }
    }
}
