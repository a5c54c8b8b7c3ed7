/*
 * Builds the gold store list: Init clones a hidden template row for each GoldStoreConfig entry,
 * fills it from that entry, and wires a click that sets up and starts a platform payment. DeInit
 * destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gold store: one RechargeScript entry per GoldStoreConfig row; a click pays for it through
/// the platform, which answers through PlatMgr's pay callback.
/// </summary>
internal class RechargeFrame : BaseFrame
{
    private List<GameObject> _entryObjs = new List<GameObject>();

    public RechargeFrame() : base(FrameID.RECHARGE_FRAME, "RechargeFrame")
    {
    }

    private RechargeFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<RechargeFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            // The template stays hidden and serves only as the source for clones.
            Script.RechargeTmpScript.gameObject.SetActive(false);
            foreach (GoldStoreConfig conf in GoldStoreConfig.arr)
            {
                GameObject go = GameObject.Instantiate(Script.RechargeTmpScript.gameObject) as GameObject;
                // Zero-padded name: id 12 becomes "0012".
                go.name = conf.id.ToString("D4");
                go.transform.parent = Script.RechargeTmpScript.transform.parent;
                // Reparenting keeps the world scale, so the local scale is reset to one.
                go.transform.localScale = Vector3.one;
                NGUITools.SetActive(go, true);
                RechargeScript script = go.GetComponent<RechargeScript>();
                script.Title.text = conf.name;
                script.Desc.text = conf.desc;
                script.Cost.text = conf.price.ToString();
                script.Icon.spriteName = conf.icon;
                script.IconHot.enabled = conf.isFirstCharge;
                // Each click handler keeps its own entry.
                GoldStoreConfig good = conf;
                go.GetComponent<UIEventListener>().onClick = (obj) =>
                {
                    App.PlatMgr.platFuc.SetPay(good.id, 1, good.price, good.name, good.desc);
                    App.UI.Active(FrameID.SLOADING_FRAME);
                    // The order id is the account UID, an underscore and the current UTC
                    // milliseconds.
                    App.PlatMgr.platFuc.Pay(App.Prop.Account.UID + "_" + App.Clock.LocalUTCMillis);
                };
                _entryObjs.Add(go);
            }
        }
        base.Init();
    }

    public override void DeInit()
    {
        foreach (GameObject go in _entryObjs)
        {
            GameObject.Destroy(go);
        }
        // Emptying the list lets a later Init build a fresh set.
        _entryObjs.Clear();
        base.DeInit();
    }
}
