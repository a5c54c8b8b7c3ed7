using System;
using UnityEngine;
using Xunit;

/// <summary>The hall's jobs, clicked as a player does, against the game server stand-in.</summary>
public class HallTests : WithServer
{
    public HallTests()
    {
        GameRun.LoginToHall();
    }

    /// <summary>
    /// The server's copy of the player behind the platform account "player1" that WithServer sets;
    /// comparing it with App.Prop.Player shows whether a purchase reached the server.
    /// </summary>
    PlayerWrap ServerPlayer
    {
        get { return _server.Accounts["player1"].Player; }
    }

    /// <summary>
    /// Polls the screen dump for up to 300 frames; if text never appears, GameRun.Until's assertion
    /// fails the test.
    /// </summary>
    static void Shows(string text)
    {
        GameRun.Until(() => GameRun.Screen().Contains(text), 300);
    }

    [Fact]
    public void BuyingVigorPaysEachTierUntilTheVipLimit()
    {
        int gold = App.Prop.Player.Gold;
        int vigor = App.Prop.Player.Vigor;
        int limit = App.Prop.Player.VIPConf.vigorCount;
        // The buy tier is indexed by the number already bought, so with a limit of 3 the buys cost
        // PurchaseConfig rows 0, 1 and 2 in turn.
        for (int bought = 0; bought < limit; bought++)
        {
            GameRun.Click("TopPanel/BtnAddVigor");
            // The prompt shows the buys left over the limit: with a limit of 3 it reads "3/3",
            // then "2/3", then "1/3".
            Shows(limit - bought + "/" + limit);
            GameRun.Click("MsgFrame/Body/BtnYes");
            // Gold is checked only after DailyVigor counts this buy, because until the server
            // answers, the client still shows the old values.
            GameRun.Until(() => App.Prop.Player.DailyVigor == bought + 1);
            gold -= PurchaseConfig.dic[bought].energyPrice;
            vigor += App.Prop.Player.MaxVigor;
            Assert.Equal(gold, App.Prop.Player.Gold);
            Assert.Equal(gold, ServerPlayer.gold);
        }
        Assert.Contains("Gold label \"" + gold + "\"", GameRun.Screen());
        // The vigor label is colour-tagged, so only the number between "]" and "[-]/" is matched.
        Assert.Contains("]" + vigor + "[-]/", GameRun.Screen());

        // No buys left: TextConfig 2012, then the recharge screen.
        GameRun.Click("TopPanel/BtnAddVigor");
        Shows(string.Format(TextConfig.dic[2012].value, limit));
        GameRun.Click("MsgFrame/Body/BtnYes");
        GameRun.Until(() => App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME) != null, 20);
    }

    [Fact]
    public void BuyingCoinsShowsTheRewardAndRefreshesTheHub()
    {
        // With goldReward 500, rewardLvEx 20 and a level 3 player, one buy would pay 500 + 3 * 20
        // = 560 coins.
        int reward = GoldFingerConfig.dic[1].goldReward + App.Prop.Player.Level * GoldFingerConfig.dic[1].rewardLvEx;
        int coin = App.Prop.Player.Coin;
        GameRun.Click("TopPanel/BtnAddCoin");
        GameRun.Click("MakeCoinFrame/Main/BtnUse");
        GameRun.Until(() => App.Prop.Player.Coin == coin + reward);
        Shows("Coin label \"" + (coin + reward) + "\"");
        // The account is expected to start with 100 gold; the first coin buy costs the goldFinger
        // price of PurchaseConfig row 0.
        Assert.Equal(100 - PurchaseConfig.dic[0].goldFinger, App.Prop.Player.Gold);
        Assert.Equal(1, ServerPlayer.dailyCoin);
    }

    [Fact]
    public void RechargeIsNotPaidByTheBillingStandIn()
    {
        int gold = App.Prop.Player.Gold;
        GameRun.Click("TopPanel/BtnRecharge");
        GameRun.Click("RechargeFrame/0001");
        Shows(TextConfig.dic[703].value);
        Assert.Equal(gold, ServerPlayer.gold);
        Assert.Null(App.UI.GetActivedFrame(FrameID.SLOADING_FRAME));
    }

    [Fact]
    public void AShopGoodIsBoughtThenItsFragmentsAreComposed()
    {
        int coin = App.Prop.Player.Coin;
        GameRun.Click("Components/PanGoblin");
        GameRun.Click("ShopFrame/Goods/0000");
        GameRun.Click("BuyHintFrame/Body/BtnBuy");
        // Good 0000 is expected to give ten of item 4001 for 300 coins.
        GameRun.Until(() => App.Prop.GetItemByID(4001) != null && App.Prop.GetItemByID(4001).Count == 10);
        Assert.Equal(coin - 300, App.Prop.Player.Coin);
        // The buy hint has to close before the back button can reach the hall frame.
        GameRun.Until(() => App.UI.GetActivedFrame(FrameID.BUY_HINT_FRAME) == null, 100);

        GameRun.Click("HallFrame/BtnBack");
        GameRun.Click("HallFrame/BtnMenu");
        GameRun.Click("MenuBar/BtnEquip");
        GameRun.Click("ItemBagFrame/Items/4001");
        // Composing the fragments costs another 500 coins and must leave one item 3001 in the
        // server's bag.
        GameRun.Click("ComposeHintFrame/Body/BtnConfrimCompse");
        GameRun.Until(() => App.Prop.GetItemByID(3001) != null);
        Assert.Equal(coin - 300 - 500, App.Prop.Player.Coin);
        Assert.Equal(1, _server.Accounts["player1"].Items[3001]);
    }

    [Fact]
    public void ALevelGateRefusesWithItsLevel()
    {
        GameRun.Click("Components/PanShop");
        Shows(TextConfig.dic[2505].value);
        Assert.Null(App.UI.GetActivedFrame(FrameID.SHOP_FRAME));
    }

    [Fact]
    public void AClosedShopRefusesAndTheVigorTooltipShowsWhilePressed()
    {
        ((HallFrame)App.UI.GetFrame(FrameID.HALL_FRAME)).OpenShop(ShopProp.ShopType.black);
        Shows(TextConfig.dic[306].value);
        Assert.Null(App.UI.GetActivedFrame(FrameID.SHOP_FRAME));

        GameObject vigor = UICamera.FindByPath("TopPanel/VigorBG");
        // The tooltip text "0/limit" must show only while the vigor background is held, and be
        // gone one frame after release.
        UICamera.Press(vigor, true);
        Shows("0/" + App.Prop.Player.VIPConf.vigorCount);
        UICamera.Press(vigor, false);
        Player.Frame();
        Assert.DoesNotContain("0/" + App.Prop.Player.VIPConf.vigorCount, GameRun.Screen());
    }

    [Fact]
    public void PlayerInfoTurnsTheSoundOffAndOn()
    {
        GameRun.Click("TopPanel/PlayerInfo/HeadBG");
        Assert.Contains("LabName label \"player1\"", GameRun.Screen());
        GameRun.Click("PlayerInfoFrame/Main/BtnSound");
        // The first click turns sound off both in the account settings and on the button's label.
        Assert.False(App.Prop.Account.SoundOpen);
        Assert.Contains("声音：关", GameRun.Screen());
        // Muted, the hall's effects do not play; turned on again, they do.
        GameRun.Click("Components/PanEquipCompose");
        // Five frames give the opened frame's effects time to play; muted, each one is reported as
        // muted.
        Player.RunFrames(5);
        Assert.Contains("Audio audio muted audio muted\n", GameRun.Screen());
        GameRun.Click("PlayerInfoFrame/Main/BtnSound");
        GameRun.Click("HallFrame/BtnBack");
        // Once sound is on again, the back button's common_back effect has to play at volume 1
        // within 10 frames.
        GameRun.Until(() => GameRun.Screen().Contains("Audio audio once common_back volume 1\n"), 10);
    }

    [Fact]
    public void ChangingTheIconSendsTheChosenHerosFace()
    {
        string face = App.Prop.Player.Icon;
        // Setting both sides to "other" first means the chosen face is always a change that the
        // client has to send.
        ServerPlayer.icon = "other";
        App.Prop.Player.Icon = "other";
        GameRun.Click("TopPanel/PlayerInfo/HeadBG");
        GameRun.Click("PlayerInfoFrame/Main/BtnChangeIcon");
        GameRun.Click("SelectHeroFrame/Heros/" + face);
        // The client's icon changes first; the server's copy is checked after it, and the hero
        // selection frame must have closed.
        GameRun.Until(() => App.Prop.Player.Icon == face);
        Assert.Equal(face, ServerPlayer.icon);
        Assert.Null(App.UI.GetActivedFrame(FrameID.SELECT_HERO_FRAME));
    }

    [Fact]
    public void TheHeroBagListsTheHeroesAndBackReturnsToTheHub()
    {
        GameRun.Click("HallFrame/BtnMenu");
        GameRun.Click("MenuBar/BtnHero");
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.HERO_BAG_FRAME));
        Assert.Contains(HeroConfig.dic[App.Prop.Heros[0].ID].name, GameRun.Screen());
        GameRun.Click("HallFrame/BtnBack");
        Assert.Null(App.UI.GetActivedFrame(FrameID.HERO_BAG_FRAME));
        // An empty UIStack in the hall state means the back button returned to the hub instead of
        // to an earlier frame.
        Assert.Empty(((HallState)App.State.GetState(StateID.HALL_STATE)).UIStack);
    }
}
