/*
 * Builds the hero bag list. Refresh destroys old cards, clones the template once per hero in
 * App.Prop.Heros, fills each card's name and icon, then asks the grid to lay them out. Init swaps
 * the template's icon first so every clone inherits it, and DeInit destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's heroes, one BagHeroScript card each.
/// </summary>
internal class HeroBagFrame : BaseFrame
{
    /// <summary>
    /// Clones made by Refresh; the frame owns them and destroys them in ClearHeroObjs.
    /// </summary>
    private List<GameObject> _heroObjs = new List<GameObject>();

    public HeroBagFrame() : base(FrameID.HERO_BAG_FRAME, "HeroBagFrame")
    {
    }

    private HeroBagFrameNGUI Script
    {
        // Null until the frame object exists; Unity's object test also treats a destroyed object
        // as false.
        get { return FrameObj ? FrameObj.GetComponent<HeroBagFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            // Done on the template before it is hidden and cloned, so every card gets the replaced
            // icon.
            Script.HeroTmpScript.IconScript = App.UI.ReplaceHeroIcon(Script.HeroTmpScript.IconScript);
            Script.HeroTmpScript.gameObject.SetActive(false);
        }
        base.Init();
    }

    public override void DeInit()
    {
        ClearHeroObjs();
        base.DeInit();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            ClearHeroObjs();
            int idx = 0;
            foreach (HeroProp hero in App.Prop.Heros)
            {
                GameObject go = GameObject.Instantiate(Script.HeroTmpScript.gameObject) as GameObject;
                // Grid order follows the names, so the index keeps the heroes in list order.
                go.name = idx.ToString("D4");
                go.transform.parent = Script.HerosGrid.transform;
                // Setting the parent keeps world placement, so local position and scale are reset
                // to sit in the grid.
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                NGUITools.SetActive(go, true);
                BagHeroScript script = go.GetComponent<BagHeroScript>();
                script.NameLab.text = hero.Name;
                UnitProp.RefreshUI(script.IconScript, hero);
                _heroObjs.Add(go);
                idx++;
            }
            Script.HerosGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Scrolls the list back to its top.
    /// </summary>
    public void ResetScrollViewValue()
    {
        if (Script)
        {
            Script.HerosGrid.transform.parent.localPosition = Vector3.zero;
        }
    }

    private void ClearHeroObjs()
    {
        foreach (GameObject go in _heroObjs)
        {
            GameObject.Destroy(go);
        }
        _heroObjs.Clear();
    }
}
