/*
 * References to the buy dialog's NGUI widgets: item icon, name, count, buy-count and price labels,
 * goods image, description labels and border, and buy and close buttons.
 */
using UnityEngine;

public class BuyHintFrameNGUI : MonoBehaviour
{
    public ItemIconScript SubItemScript;
    public UILabel NameLabel;
    public UILabel CountLabel;
    public UILabel BuyCountLabel;
    public UILabel BuyPriceLabel;
    public UISprite GoodImgSprite;
    public UILabel Desc1Label;
    public UILabel Desc2Label;
    public UISprite DescBordSprite;
    /// <summary>
    /// Its parent is the dialog body.
    /// </summary>
    public UIEventListener BtnBuyListener;
    public UIEventListener BtnCloseListener;
}
