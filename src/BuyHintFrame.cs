/*
 * A confirmation dialog for buying one shop commodity. ActiveFrame stores the shop ID and
 * CommodityProp on the frame and then activates it. Refresh draws the item, the owned and bought
 * counts, the price with its currency icon, and a description built from the item type. The buy
 * button checks the player's balance in the price's currency and sends buyShopItem only when it
 * covers the price. Active and DeActive scale the buy button's parent in and out, and the base
 * close runs only after the shrink ends.
 */
using UnityEngine;
using System.Text;

internal class BuyHintFrame : BaseFrame
{
    /// <summary>
    /// Sent with the commodity UID in the buy request.
    /// </summary>
    private int _shopID;

    /// <summary>
    /// Set only through ActiveFrame; while it is null, Refresh draws nothing.
    /// </summary>
    private CommodityProp _goodProp;

    public BuyHintFrame() : base(FrameID.BUY_HINT_FRAME, "BuyHintFrame")
    {
    }

    private BuyHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<BuyHintFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            // The replaced icon script is stored because Refresh draws into it.
            Script.SubItemScript = App.UI.ReplaceItemIcon(Script.SubItemScript);

            Script.BtnBuyListener.onClick = (go) =>
            {
                // Each known currency compares the balance with Price, and a shortfall shows that
                // currency's response and returns before the request. A balance equal to the price
                // passes. An AwardType not listed goes straight to the request.
                switch (_goodProp.AwardType)
                {
                    case PlayerProp.AwardType.COIN:
                        if (App.Prop.Player.Coin < _goodProp.Price)
                        {
                            PlayerProp.OnCoinLack();
                            return;
                        }
                        break;
                    case PlayerProp.AwardType.GOLD:
                        if (App.Prop.Player.Gold < _goodProp.Price)
						{
							// A gold shortfall asks yes/no, and yes opens the recharge page in the
							// hall frame.
							MsgFrame.ActiveYesNo(TextConfig.dic[501].value, () =>
							{
								HallFrame.ActiveFrame(new RechargeData(false), false);
							}, null);
                            return;
                        }
                        break;
                    case PlayerProp.AwardType.PVP_SCORE:
                        if (App.Prop.Player.PVPScore < _goodProp.Price)
                        {
                            App.UI.ErrorMsg(TextConfig.dic[502].value);
                            return;
                        }
                        break;
                    case PlayerProp.AwardType.CAMP_SCORE:
                        if (App.Prop.Player.CampScore < _goodProp.Price)
                        {
                            App.UI.ErrorMsg(TextConfig.dic[503].value);
                            return;
                        }
                        break;
                }

				App.RPC.Remote.buyShopItem(_shopID, _goodProp.UID);
            };

            Script.BtnCloseListener.onClick = (go) =>
            {
                App.UI.DeActive(ID);
            };
        }
        
        base.Init();
    }

	public override void Refresh()
	{
		base.Refresh();

        if (Script && _goodProp != null)
        {
            // If the player owns none of the item, a zero-count placeholder is used so the owned
            // label still shows 0.
            ItemProp ownedItem = App.Prop.GetItemByID(_goodProp.ItemID);
            if (ownedItem == null)
            {
                ownedItem = new ItemProp(_goodProp.ItemID, 0);
            }

            ItemProp newItem = new ItemProp(_goodProp.ItemID, _goodProp.Counts);
            ItemProp.RefreshUI(Script.SubItemScript, newItem);
            ItemProp.ShowCount(Script.SubItemScript, false);

            string name = newItem.Conf.name;
            // Names shorter than 8 characters are drawn at scale 24, longer ones at 20.
            if (name.Length < 8)
            {
                Script.NameLabel.transform.localScale = new Vector3(24, 24, 24);
            }
            else
            {
                Script.NameLabel.transform.localScale = new Vector3(20, 20, 20);
            }

            Script.NameLabel.text = name;
            // The count is colored by whether it is above zero, and the tag and number are
            // inserted into the config text.
            Script.CountLabel.text = string.Format(TextConfig.dic[2900].value, ((ownedItem.Count > 0 ? "[3e7aff]" : "[d20000]") + ownedItem.Count));
            Script.BuyCountLabel.text = string.Format(TextConfig.dic[2901].value, ((newItem.Count > 0 ? "[3e7aff]" : "[d20000]") + newItem.Count));
            Script.BuyPriceLabel.text = _goodProp.Price.ToString();

            // An AwardType not listed here keeps whatever sprite was set before.
            switch (_goodProp.AwardType)
            {
                case PlayerProp.AwardType.COIN:
                    Script.GoodImgSprite.spriteName = "jinbi";
                    break;
                case PlayerProp.AwardType.GOLD:
                    Script.GoodImgSprite.spriteName = "zuanshi";
                    break;
                case PlayerProp.AwardType.PVP_SCORE:
                    Script.GoodImgSprite.spriteName = "jiaodou_bi";
                    break;
                case PlayerProp.AwardType.CAMP_SCORE:
                    Script.GoodImgSprite.spriteName = "buji_bi";
                    break;
            }

            string desc1 = string.Empty;
            string desc2 = string.Empty;

            // Types not listed leave both descriptions empty.
            switch ((ItemProp.ItemType)newItem.Conf.type)
            {
                case ItemProp.ItemType.EQUIP:
                {
                    EquipConfig equipConfig = EquipConfig.dic[newItem.ID];
                    StringBuilder addPropStr = new StringBuilder();
                    for (int i = 0; i < equipConfig.propIDs.Length; ++i)
                    {
                        // Values are truncated to int before the test, so 0.7 becomes 0 and is
                        // skipped; each kept stat adds a line such as "desc +12".
                        if ((int)equipConfig.propValues[i] <= 0)
                        {
                            continue;
                        }

                        addPropStr.AppendLine(PropTypes.dic[equipConfig.propIDs[i]].desc
                            + " +" + ((int)equipConfig.propValues[i]));
                    }

                    desc1 = addPropStr.ToString();
                    desc2 = newItem.Conf.desc;

                    break;
                }
                case ItemProp.ItemType.STONE:
                case ItemProp.ItemType.SCROLL:
                {
                    // Literal backslash-n pairs in the config text become real line breaks.
                    desc1 = (newItem.Conf.desc + "\n").Replace("\\n", "\n");
                    break;
                }
                case ItemProp.ItemType.CONSUME:
                {
                    // Text before the first '|' goes to the upper label and text after it to the
                    // lower one; any further parts are dropped.
                    string [] descs = newItem.Conf.desc.Split('|');
                    if (descs.Length > 0)
                    {
                        desc1 = (descs[0] + "\n").Replace("\\n", "\n");
                    }

                    if (descs.Length > 1)
                    {
                        desc2 = descs[1].Replace("\\n", "\n");
                    }
                    break;
                }
            }

            Script.Desc1Label.text = desc1;
            Script.Desc2Label.text = desc2;

            // Desc1's measured height times its scale gives its drawn height. The border stretches
            // to that height and Desc2 sits below it; e.g. sizeY 60 places Desc2 at y 134 - 10 -
            // 60 = 64.
            Vector2 size = Script.Desc1Label.relativeSize;
            float sizeY = size.y * Script.Desc1Label.transform.localScale.y;
            Script.DescBordSprite.transform.localScale = new Vector3(300, sizeY, 1);
            Script.Desc2Label.transform.localPosition = new Vector3(-150 + 10, 134 - 10 - sizeY, -2);
        }
    }

    public override void Active()
    {
        base.Active();

        ScaleObj(Script ? Script.BtnBuyListener.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        // The base close is deferred to the end of the shrink, so the frame stays visible while it
        // animates.
        ScaleObj(Script ? Script.BtnBuyListener.transform.parent.gameObject : null, false, (go) =>
            {
                base.DeActive();
            });
    }

    public static void ActiveFrame(int shopID, CommodityProp goodProp)
    {
        // If the frame is not registered, nothing is stored and nothing is activated.
        var frame = App.UI.GetFrame(FrameID.BUY_HINT_FRAME) as BuyHintFrame;
        if (frame != null)
        {
            frame._shopID = shopID;
            frame._goodProp = goodProp;
            App.UI.Active(FrameID.BUY_HINT_FRAME);
        }
    }
}
