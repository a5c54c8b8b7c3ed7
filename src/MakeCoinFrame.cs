/*
 * Runs the daily coin purchase popup. Refresh compares the player's DailyCoin purchases with the
 * VIP coinCount limit, looks up the gold price and coin reward for the next purchase, and rebinds
 * the use button to either send buyCoin or open recharge. ShowGet, called with a purchase result,
 * refreshes and plays a crit badge animation. Active and DeActive play a scale animation on
 * MainObj, and base.DeActive runs only when the shrink finishes.
 */
using UnityEngine;
using UnityFramework;
using System;
using tutorial;

class MakeCoinFrame : BaseFrame
{
    public MakeCoinFrame() :
        base(FrameID.MAKE_COIN_FRAME, "MakeCoinFrame")
    {

    }

    MakeCoinFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<MakeCoinFrameNGUI>() : null; } }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnCloseListener.onClick = (GameObject go) =>
            {
                HallFrame.ClickBack();
            };
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnUseListener, "makecoin_use");
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        if(Script != null)
        {
            // Price row keyed by purchases made today, capped at the last index: with 5 rows and
            // DailyCoin 7 the key is 4.
            PurchaseConfig purConf = PurchaseConfig.dic[
                    Math.Min(App.Prop.Player.DailyCoin, PurchaseConfig.arr.Count-1)];

            // Purchases left today: coinCount 10 and DailyCoin 3 give 7, and the value can go
            // negative.
            int remain = App.Prop.Player.VIPConf.coinCount - App.Prop.Player.DailyCoin;

            Script.CostObj.SetActive(remain > 0);
            Script.LabVIPLabel.enabled = remain <= 0;

			// Shows e.g. "7/10"; at zero or below, the count is wrapped in a red NGUI color tag.
			Script.LabDailyLabel.text = 
                (remain>0 ? remain.ToString() : "[d20000]" + remain + "[-]") + "/" + App.Prop.Player.VIPConf.coinCount;

			if(purConf != null)
			{
                Script.LabGoldLabel.text =  purConf.goldFinger.ToString();
			}

            // Reward row keyed one ahead of DailyCoin, capped at the row count: DailyCoin 0 reads
            // key 1, and DailyCoin 9 with 5 rows reads key 5.
            GoldFingerConfig gfConf = GoldFingerConfig.dic[
                    Math.Min(App.Prop.Player.DailyCoin+1, GoldFingerConfig.arr.Count)];

            // Coin reward scales with level: goldReward 1000, level 20 and rewardLvEx 50 give
            // 2000.
            int coin = gfConf.goldReward + App.Prop.Player.Level * gfConf.rewardLvEx;
		
			if(gfConf != null)
			{
                Script.LabCoinLabel.text = coin.ToString();
			}

            UILabel label = Script.BtnUseListener.GetComponentInChildren<UILabel>();
            if (label)
            {
                // Button text is entry 3401 while purchases remain and 3500 once the limit is
                // reached.
                label.text = remain > 0 ? TextConfig.dic[3401].value : TextConfig.dic[3500].value;
            }

            // Reassigned on each Refresh so the handler captures the current remain and purConf;
            // with purchases left it checks gold against the price before sending buyCoin,
            // otherwise it opens recharge.
            Script.BtnUseListener.onClick = (GameObject go) =>
            {
                if (remain > 0)
                {
                    if (App.Prop.Player.Gold < purConf.goldFinger)
                    {
                        PlayerProp.OnGoldLack();
                    }
                    else
                    {
                        App.RPC.Remote.buyCoin();
                    }
                }
                else
                {
                    HallFrame.ActiveFrame(new RechargeData(true), false);
                }
            };
        }
    }

    public void ShowGet(int coinGet, int crit)
    {
        // Ignored unless the frame is loaded and active.
        if (Script && Actived)
        {
            Refresh();
        
            Script.LabGetLabel.text = TextConfig.dic[3501].value + coinGet;

            Script.CritSprite.enabled = crit > 0;
            // Sprite name counts from crit plus one: crit 1 selects "baoji2"; with crit 0 the
            // sprite is disabled but still named "baoji1".
            Script.CritSprite.spriteName = "baoji" + (crit+1);
            GameObject critObj = Script.CritSprite.transform.parent.gameObject;
            critObj.SetActive(true);

            // Scales the badge in, then runs a 2-second TweenScale to unit scale; when that
            // finishes, the tween component is destroyed and the badge hidden.
            ScaleObj(critObj, true, go =>
                {
                    TweenScale.Begin(critObj, 2f, Vector3.one).onFinished = (t =>
                        {
                            GameObject.Destroy(t);
                            critObj.SetActive(false);
                        });
                });
        }
    }

    public override void Active()
    {
        base.Active();

        if (Script)
        {
            GameObject critObj = Script.CritSprite.transform.parent.gameObject;
            // The crit badge starts hidden on each activation.
            critObj.SetActive(false);
        }
        ScaleObj(Script ? Script.MainObj : null, true, null);
    }


    public override void DeActive()
    {
        ScaleObj(Script ? Script.MainObj : null, false, go =>
            {
                base.DeActive();
            });
    }
}
