/*
 * Lists the goods of one shop. Refresh reads the ShopProp for the ShopData's type, destroys the
 * previous entries, and clones a hidden template once per good into the grid; clicking a good
 * opens BuyHintFrame for it. Init prepares and hides the template, and DeInit destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shop's goods as the server sent them; a good opens BuyHintFrame.
/// </summary>
internal class ShopFrame : BaseFrame
{
    private List<GameObject> _goodObjs = new List<GameObject>();

    public ShopFrame() : base(FrameID.SHOP_FRAME, "ShopFrame")
    {
    }

    private ShopFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ShopFrameNGUI>() : null; }
    }

    public ShopData UIData
    {
        get { return GetUIData() as ShopData; }
    }

    public override void Init()
    {
        if (Script)
        {
            // The template's icon is swapped for what ReplaceItemIcon returns before any cloning,
            // so every clone starts from it.
            Script.GoodTmpScript.IconScript = App.UI.ReplaceItemIcon(Script.GoodTmpScript.IconScript);
            Script.GoodTmpScript.gameObject.SetActive(false);
        }
        base.Init();
    }

    public override void DeInit()
    {
        ClearGoodObjs();
        base.DeInit();
    }

    public override void Refresh()
    {
        base.Refresh();
        // Expects the frame's data to be a ShopData; with other data UIData is null and this line
        // throws.
        ShopProp shop = App.Prop.GetShop(UIData.ShopType);
        if (Script && shop != null)
        {
            ClearGoodObjs();
            for (int i = 0; i < shop.Goods.Count; i++)
            {
                CommodityProp good = shop.Goods[i];
                GameObject go = GameObject.Instantiate(Script.GoodTmpScript.gameObject) as GameObject;
                // Zero-padded names keep the goods' order under text comparison: index 7 gives
                // "0007", which sorts before "0012".
                go.name = i.ToString("D4");
                go.transform.parent = Script.GoodsGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                NGUITools.SetActive(go, true);
                ShopGoodScript script = go.GetComponent<ShopGoodScript>();
                ItemProp item = new ItemProp(good.ItemID, good.Counts);
                ItemProp.RefreshUI(script.IconScript, item);
                script.NameLabel.text = item.Conf.name;
                script.PriceLabel.text = good.Price.ToString();
                script.Listener.onClick = (obj) =>
                {
                    // good is declared inside the loop, so each handler passes its own good along
                    // with the shop's type id.
                    BuyHintFrame.ActiveFrame((int)shop.Type, good);
                };
                _goodObjs.Add(go);
            }
            Script.GoodsGrid.repositionNow = true;
        }
    }

    private void ClearGoodObjs()
    {
        foreach (GameObject go in _goodObjs)
        {
            GameObject.Destroy(go);
        }
        _goodObjs.Clear();
    }
}
