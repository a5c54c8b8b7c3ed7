/*
 * Shows one icon per owned hero and hands the clicked hero's icon name to a callback. ActiveFrame
 * stores the callback on the registered frame, then activates it. Refresh rebuilds the icons, and
 * a click closes the frame before calling back. DeInit destroys the built icons.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks a hero figure as the player's head icon and hands its icon name to the caller.
/// </summary>
internal class SelectHeroFrame : BaseFrame
{
    public delegate void SelectIconCallBack(string icon);

    private SelectIconCallBack _callBack;
    private List<GameObject> _heroObjs = new List<GameObject>();

    public SelectHeroFrame() : base(FrameID.SELECT_HERO_FRAME, "SelectHeroFrame")
    {
    }

    /// <summary>
    /// Looked up on each access and null while the frame object is absent, so callers test it
    /// first.
    /// </summary>
    private SelectHeroFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SelectHeroFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnCloseListener.onClick = (go) =>
            {
                App.UI.DeActive(ID);
            };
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
            // Old icons go first so that repeated refreshes do not stack duplicates.
            ClearHeroObjs();
            foreach (HeroProp hero in App.Prop.Heros)
            {
                GameObject go = App.UI.InsHeroIconTmp(Script.HerosGrid.transform, Script.HerosGrid.gameObject.layer);
                go.name = hero.Icon;
                HeroIconScript script = go.GetComponent<HeroIconScript>();
                UnitProp.RefreshUI(script, hero);
                // Copied into a per-iteration local so each click handler passes its own hero's
                // icon.
                string icon = hero.Icon;
                script.Listener.onClick = (obj) =>
                {
                    App.UI.DeActive(ID);
                    if (_callBack != null)
                        _callBack(icon);
                };
                _heroObjs.Add(go);
            }
            Script.HerosGrid.repositionNow = true;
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

    public static void ActiveFrame(SelectIconCallBack callBack)
    {
        var frame = App.UI.GetFrame(FrameID.SELECT_HERO_FRAME) as SelectHeroFrame;
        if (frame != null)
        {
            // Set before activation. If the frame is not found, no callback is stored but the
            // frame is still activated.
            frame._callBack = callBack;
        }
        App.UI.Active(FrameID.SELECT_HERO_FRAME);
    }
}
