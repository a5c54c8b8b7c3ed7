/*
 * A dialog for combining a stone or scroll item into its target item. ActiveFrame checks the type,
 * maps the item to its target through ItemMixTargetDic and ItemConfig, and stores both before
 * activating. Refresh shows the source and target icons, owned versus required count, and the coin
 * cost, and confirm sends itemSynthesis only when coins cover the cost. PlayMix, given the
 * matching item ID, clones the source icon up to five times and flies the clones to the target in
 * a chain. ClearObjs destroys the clones when the chain ends and again after the close animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class ComposeHintFrame : BaseFrame
{
    private ItemProp _mSelectItem;
    private ItemConfig _destItemConf;

    /// <summary>
    /// Clones made by PlayMix; ClearObjs destroys them and empties the list.
    /// </summary>
    private List<GameObject> _mixObjs = new List<GameObject>();

    public ComposeHintFrame() : base(FrameID.COMPOSE_HINT_FRAME, "ComposeHintFrame")
    {
    }

    private ComposeHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ComposeHintFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.ItemIconSrcScript = App.UI.ReplaceItemIcon(Script.ItemIconSrcScript);
            Script.ItemIconDestScript = App.UI.ReplaceItemIcon(Script.ItemIconDestScript);

            Script.BtnConfrimCompseListener.onClick = (go) =>
            {
                if (_destItemConf == null)
                {
                    return;
                }

                // A cost equal to the player's coins is allowed; only a higher cost goes to the
                // coin-shortage handler.
                if (_destItemConf.mixCost > App.Prop.Player.Coin)
                {
                    PlayerProp.OnCoinLack();
                }
                else
                {
                    App.RPC.Remote.itemSynthesis(_destItemConf.id);
                }
            };

            Script.BtnBackListener.onClick = (go) =>
            {
                App.UI.DeActive(ID);
            };
        }
        
        base.Init();
    }

	public override void Refresh()
	{
		base.Refresh();

        if (Script == null || _mSelectItem == null || _mSelectItem.Conf == null)
        {
            return;
        }

        ItemProp.RefreshUI(Script.ItemIconSrcScript, _mSelectItem);
        ItemProp.ShowCount(Script.ItemIconSrcScript, false);

        Script.NameLabel.text = "[f0dcbe]" + _mSelectItem.Conf.name;
        
        ItemProp.RefreshUI(Script.ItemIconDestScript, _destItemConf);        
        Script.EquipNameLabel.text = "[96afd2]" + _destItemConf.name;

        // With no required count set, the fragment, hint and cost labels keep their earlier text.
        if (_destItemConf.mixRequreCounts.Length < 1)
        {
            return;
        }

        Script.FragCountLabel.text = "[dc0000]" + _mSelectItem.Count + "[96afd2]/" + _destItemConf.mixRequreCounts[0];

        // The hint is visible only while the player has fewer than required; e.g. 3/10 shows it
        // and 10/10 hides it.
        Script.StateDescLabel.alpha = _mSelectItem.Count < _destItemConf.mixRequreCounts[0] ? 1 : 0;
        Script.CostLabLabel.text = "[19f5ff]" + _destItemConf.mixCost;
	}

    public void PlayMix(int itemID)
    {        
        // Calls for any other item ID are ignored.
        if (Script && _mSelectItem != null && _destItemConf != null && _mSelectItem.ID == itemID)
        {
            Script.FragCountLabel.text = "[dc0000]" + _mSelectItem.Count + "[96afd2]/" + _destItemConf.mixRequreCounts[0];

            // The clone count is capped at 5; a requirement of 20 gives 5 clones and a requirement
            // of 3 gives 3.
            for (int i = 0; i < Math.Min(5, _destItemConf.mixRequreCounts[0]); ++i)
            {
                GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.ItemIconSrcScript.gameObject) as GameObject;
                go.transform.parent = Script.ItemIconSrcScript.transform.parent;
                go.transform.localScale = Vector3.one;
                // Each clone sits 50 units nearer in z than the original, and its own UIPanel
                // gives it a separate draw.
                go.transform.localPosition = Script.ItemIconSrcScript.transform.localPosition + new Vector3(0, 0, -50);
                go.AddComponent<UIPanel>();
                NGUITools.SetLayer(go, Script.ItemIconSrcScript.gameObject.layer);

                _mixObjs.Add(go);
            }

            PlayMixItem(0);
        } 
    }

    private void PlayMixItem(int idx)
    {
        if (idx >= _mixObjs.Count)
        {
            return;
        }

        GameObject go = _mixObjs[idx];

        // Each clone nudges by (20, 20) in 0.1 s and then flies to the target in 0.2 s. The next
        // clone starts as soon as this one's first leg ends, so the flights overlap.
        TweenPosition ts = TweenPosition.Begin(go, 0.1f, go.transform.localPosition + new Vector3(20, 20, 0));
        ts.onFinished = (tt) =>
        {
            TweenPosition tsTo = TweenPosition.Begin(go, 0.2f, Script.ItemIconDestScript.transform.localPosition + new Vector3(0, 0, -50));
            tsTo.onFinished = (ttt) =>
            {
                // The last clone's arrival destroys all clones; earlier ones are only hidden when
                // they land.
                if (idx == _mixObjs.Count - 1)
                {
                    ClearObjs();
                }
                else
                {
                    go.SetActive(false);
                }
            };

            PlayMixItem(idx + 1);           
        };
    }

    private void ClearObjs()
    {
        for (int i = 0; i < _mixObjs.Count; ++i)
        {
            GameObject.Destroy(_mixObjs[i]);
        }
        _mixObjs.Clear();
    }

    public static void ActiveFrame(ItemProp item)
    {
        if (item.Conf.type != (int)ItemProp.ItemType.STONE && item.Conf.type != (int)ItemProp.ItemType.SCROLL)
        {
            return;
        }

        var frame = App.UI.GetFrame(FrameID.COMPOSE_HINT_FRAME) as ComposeHintFrame;
        if (frame != null)
        {
            // An item with no mapping gets target 0, which is then rejected unless ItemConfig has
            // an entry 0.
            int destItemID = App.Prop.ItemMixTargetDic.ContainsKey(item.ID) ? App.Prop.ItemMixTargetDic[item.ID] : 0;

            if (!ItemConfig.dic.ContainsKey(destItemID))
            {
                return;
            }

            frame._mSelectItem = item;
            frame._destItemConf = ItemConfig.dic[destItemID];
        }

        // Reached after a valid lookup or when the frame lookup fails; a missing target config
        // returns before this.
        App.UI.Active(FrameID.COMPOSE_HINT_FRAME);
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, (go) =>
        {
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, (go) =>
        {
            base.DeActive();
            // Clones are destroyed only after the shrink completes and the base close has run.
            ClearObjs();
        });        
    }
}
