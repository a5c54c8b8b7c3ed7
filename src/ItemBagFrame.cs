/*
 * Lists owned items for one page. Refresh destroys the previous icons, walks ItemConfig.arr in
 * table order, and skips items the player lacks or that belong to the other page. Each remaining
 * item gets an icon that opens ComposeHintFrame on click, and the grid then repositions. The page
 * comes from the ItemBagData the frame was opened with.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's items: the equipment page (equipment and their fragments) or the flag page
/// (the other items). A fragment opens ComposeHintFrame.
/// </summary>
internal class ItemBagFrame : BaseFrame
{
    private List<GameObject> _itemObjs = new List<GameObject>();

    public ItemBagFrame() : base(FrameID.ITEM_BAG_FRAME, "ItemBagFrame")
    {
    }

    private ItemBagFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ItemBagFrameNGUI>() : null; }
    }

    public override void DeInit()
    {
        ClearItemObjs();
        base.DeInit();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            ClearItemObjs();
            // The frame must be opened with an ItemBagData; any other UIData makes this null and
            // throws.
            bool isFlag = (GetUIData() as ItemBagData).IsFlag;
            foreach (ItemConfig conf in ItemConfig.arr)
            {
                ItemProp item = App.Prop.GetItemByID(conf.id);
                bool isEquip = conf.type == (int)ItemProp.ItemType.EQUIP || conf.type == (int)ItemProp.ItemType.STONE;
                // On the equipment page isFlag is false, so an EQUIP item (isEquip true) passes
                // and any other type is skipped.
                if (item == null || isEquip == isFlag)
                    continue;
                GameObject go = App.UI.InsItemIconTmp(Script.ItemsGrid.transform, Script.ItemsGrid.gameObject.layer);
                go.name = conf.id.ToString();
                ItemIconScript script = go.GetComponent<ItemIconScript>();
                ItemProp.RefreshUI(script, item);
                // item is declared inside the loop, so each icon's click keeps its own item.
                script.Listener.onClick = (obj) =>
                {
                    ComposeHintFrame.ActiveFrame(item);
                };
                _itemObjs.Add(go);
            }
            Script.ItemsGrid.repositionNow = true;
        }
    }

    private void ClearItemObjs()
    {
        foreach (GameObject go in _itemObjs)
        {
            GameObject.Destroy(go);
        }
        _itemObjs.Clear();
    }
}
