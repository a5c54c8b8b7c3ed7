/*
 * Shows the rewards carried by an array of MopupWrap entries. ActiveFrame stores them in a new
 * MopupData and activates the frame. Refresh destroys the previous objects and calls
 * RefreshMultiple, which clones one award row per entry, fills it through FillMopupItem and merges
 * the extra items of all entries into one icon per item ID in a shared grid. itemGoList tracks the
 * rows and shared icons so the next Refresh and DeInit can destroy them. The panel scales in on
 * Active and out on DeActive, and the base deactivation runs when the shrink ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework.Runtime;

class MopUpHintFrame : BaseFrame
{
    /// <summary>
    /// Holds the award rows and the shared extra-item icons; icons inside a row are not listed,
    /// since destroying the row destroys its children.
    /// </summary>
    List<GameObject> itemGoList = new List<GameObject>();
    /// <summary>
    /// Set only by ActiveFrame; while it is null, Refresh draws nothing.
    /// </summary>
    MopupData _mopupData;

    public MopUpHintFrame() :
        base(FrameID.MOPUP_HINT_FRAME, "MopUpHintFrame")
    {

    }

    MopUpHintFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<MopUpHintFrameNGUI>() : null; } }

    public override void Init()
    {
        base.Init();
        if (Script)
        {
            Script.BtnBackListener.onClick = (GameObject go) =>
            {
                App.UI.DeActive(FrameID.MOPUP_HINT_FRAME);
            };
        }
    }

    public override void DeInit()
    {
        foreach(GameObject go in itemGoList)
        {
            NGUITools.Destroy(go);
        }
        itemGoList.Clear();

        base.DeInit();
    }

    public override void Active()
    {
        base.Active();

        // Scales the back button's parent object; DeActive shrinks the same object and defers
        // base.DeActive to the animation's end.
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, go =>
            {
                base.DeActive();
            });
    }

    public override void Refresh()
    {
       
        base.Refresh();
        if (!Script) return;

        // With no data or an empty array, Refresh returns before clearing, so objects from an
        // earlier result stay.
        if (_mopupData == null || _mopupData.Wraps.Length < 1)
        {
            return;
        }

        foreach(GameObject item in itemGoList)
        {
            NGUITools.Destroy(item);
        }
        itemGoList.Clear();

        RefreshMultiple();
    }

    public static void ActiveFrame(MopupWrap[] wraps)
    {
        MopUpHintFrame frame = App.UI.GetFrame(FrameID.MOPUP_HINT_FRAME) as MopUpHintFrame;
        if (frame != null)
        {
            // If App.UI has no frame under this ID, the wraps are dropped and nothing opens.
            frame._mopupData = new MopupData(wraps);
            App.UI.Active(FrameID.MOPUP_HINT_FRAME);
        }
    }

    /// <summary>
    /// Fills the single-result labels and the two item grids from one entry; an out-of-range index
    /// draws nothing.
    /// </summary>
    void RefreshSingle(int index)
    {
        if (index >= _mopupData.Wraps.Length) return;

        for (int i = 0; i < _mopupData.Wraps[index].bonusTypes.Length; ++i)
        {
            // Bonus types without a matching count are skipped, and types other than coin and exp
            // are ignored.
            if(i >= _mopupData.Wraps[index].bonusCounts.Length) continue;

            if(_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.COIN)
            {
                Script.CoinLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
            }
            else if(_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.EXP)
            {
                // 修改从服务器获取exp
                Script.ExpLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
            }
        }

        for (int i = 0; i < _mopupData.Wraps[index].itemIDs.Length; ++i)
        {
            int itemId = _mopupData.Wraps[index].itemIDs[i];
            // IDs missing from ItemConfig get no icon; counts are read at the same position, so
            // itemCounts must be at least as long as itemIDs.
            if(! ItemConfig.dic.ContainsKey(itemId)) continue;

            GameObject go = App.UI.InsItemIconTmp(Script.ItemsGrid.transform, Script.ItemsGrid.gameObject.layer);
            go.transform.localPosition = Vector3.zero;
            ItemIconScript script = go.GetComponent<ItemIconScript>();

            ItemProp.RefreshUI(script, ItemConfig.dic[itemId]);
            ItemProp.ShowCount(_mopupData.Wraps[index].itemCounts[i], script, true);

            itemGoList.Add(go);
        }
        Script.ItemsGrid.Reposition();
        for (int i = 0; i < _mopupData.Wraps[index].extraItemIDs.Length; ++i)
        {
            int itemId = _mopupData.Wraps[index].extraItemIDs[i];
            if (!ItemConfig.dic.ContainsKey(itemId)) continue;

            GameObject go = App.UI.InsItemIconTmp(Script.ExtraItemsGrid.transform, Script.ItemsGrid.gameObject.layer);
            go.transform.localPosition = Vector3.zero;
            ItemIconScript script = go.GetComponent<ItemIconScript>();

            ItemProp.RefreshUI(script, ItemConfig.dic[itemId]);
            ItemProp.ShowCount(_mopupData.Wraps[index].extraItemCounts[i], script, true);
            itemGoList.Add(go);
        }
        Script.ExtraItemsGrid.Reposition();
    }

    void RefreshMultiple()
    {
        // key: item id, value: item count.
        Dictionary<int, int> extraItems = new Dictionary<int, int>();

        // One cloned row per entry, parented to the container grid at zero position and unit
        // scale.
        for (int i = 0; i < _mopupData.Wraps.Length; ++i)
        {
            GameObject getObj = UFRuntime.Instantiate(Script.MopupAwardItem.gameObject) as GameObject;
            MopupAwardItemNGUI getScript = getObj.GetComponent<MopupAwardItemNGUI>();

            getObj.transform.parent = Script.MultipleItemContainerGrid.transform;
            getObj.transform.localPosition = Vector3.zero;
            getObj.transform.localScale = Vector3.one;
            // Rows are named "0z", "1z" and so on.
            getObj.name = i.ToString() + "z";

            FillMopupItem(getScript, i);

            // E.g. entry 0 with {101: 2} and entry 1 with {101: 3, 205: 1} give {101: 5, 205: 1};
            // IDs are summed before the ItemConfig check further down.
            for (int n = 0; n < _mopupData.Wraps[i].extraItemIDs.Length; ++n)
            {
                int itemId = _mopupData.Wraps[i].extraItemIDs[n];
                // Sums each extra item's counts across battles.
                if (!extraItems.ContainsKey(itemId))
                {
                    extraItems.Add(itemId, _mopupData.Wraps[i].extraItemCounts[n]);
                }
                else
                {
                    extraItems[itemId] += _mopupData.Wraps[i].extraItemCounts[n];
                }
            }
            // The row is activated only after it has been filled.
            NGUITools.SetActive(getObj, true);
        }

        // Extra items.
        foreach (KeyValuePair<int, int> kv in extraItems)
        {
            int itemId = kv.Key;
            if (!ItemConfig.dic.ContainsKey(itemId)) continue;

            // One icon per distinct ID goes into the shared extra grid, showing the summed count.
            GameObject go = App.UI.InsItemIconTmp(Script.ExtraItemsGrid.transform, Script.ExtraItemsGrid.gameObject.layer);
            go.transform.localPosition = Vector3.zero;
            ItemIconScript script = go.GetComponent<ItemIconScript>();

            ItemProp.RefreshUI(script, ItemConfig.dic[itemId]);
            ItemProp.ShowCount(kv.Value, script, true);
            itemGoList.Add(go);
        }
        Script.MultipleItemContainerGrid.Reposition();
        // After layout, the object holding the grid is moved back to the origin and its UIPanel
        // gets a fixed clip rectangle.
        Script.MultipleItemContainerGrid.transform.parent.transform.localPosition = Vector3.zero;
        UIPanel panel = Script.MultipleItemContainerGrid.transform.parent.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(-23.53f, -33.0f, 561.19f, 502.8f);
    }

    /// <summary>
    /// Fills one row with coin and exp labels and an icon per known item ID, then adds a title
    /// formatted from entry 2300 with index plus one, so the first row shows 1.
    /// </summary>
    void FillMopupItem(MopupAwardItemNGUI item, int index)
    {
        if (index >= _mopupData.Wraps.Length) return;

        for (int i = 0; i < _mopupData.Wraps[index].bonusTypes.Length; ++i)
        {
            if (i >= _mopupData.Wraps[index].bonusCounts.Length) continue;

            if (_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.COIN)
            {
                item.MultiCoinLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
            }
            else if (_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.EXP)
            {
                // 修改从服务器获取exp
                item.MultiExpLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();                
            }
        }

        for (int i = 0; i < _mopupData.Wraps[index].itemIDs.Length; ++i)
        {
            int itemId = _mopupData.Wraps[index].itemIDs[i];
            if (!ItemConfig.dic.ContainsKey(itemId)) continue;

            GameObject go = App.UI.InsItemIconTmp(item.MultiItemsGrid.transform, item.MultiItemsGrid.gameObject.layer);
            go.transform.localPosition = Vector3.zero;
            ItemIconScript script = go.GetComponent<ItemIconScript>();

            ItemProp.RefreshUI(script, ItemConfig.dic[itemId]);
            ItemProp.ShowCount(_mopupData.Wraps[index].itemCounts[i], script, true);
        }

        item.MultiItemsGrid.Reposition();

        item.MutiItemTitleLabel.text = string.Format(TextConfig.dic[2300].value, index + 1);
        // The row itself is tracked, which also covers the icons created inside it.
        itemGoList.Add(item.gameObject);
    }
}
