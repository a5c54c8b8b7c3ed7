/*
 * A popup for a camp team node with two views chosen by _isopen. One ActiveFrame overload opens
 * the team view and the other opens the box view. The team view rebuilds the hero icons, loads the
 * team icon texture asynchronously, and hides the play button once the team is cleared. The box
 * view shows the first award count. Play opens the team frame for this camp team, and back or the
 * mask closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using tutorial;

/// <summary>
/// 关卡介绍
/// </summary>
internal class CampHintFrame : BaseFrame
{
    /// <summary>
    /// Set by both ActiveFrame overloads and read by both views and the play button.
    /// </summary>
    private CampTeamProp _campTeamProp;
    private int _campBoxIndex;

    /// <summary>
    /// Hero icons made by RefreshOpen; they are destroyed at the start of the next RefreshOpen so
    /// repeated refreshes don't pile up icons.
    /// </summary>
    private List<GameObject> goList = new List<GameObject>();
    /// <summary>
    /// True selects the team view and false the box view; Refresh also toggles the matching
    /// containers.
    /// </summary>
    private bool _isopen = true;

    public CampHintFrame() : base(FrameID.CAMP_HINT_FRAME, "CampHintFrame")
    {
    }

    private CampHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<CampHintFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnBackListener.onClick = (go) =>
            {
                App.UI.DeActive(ID);
            };

            Script.BtnPlayListener.onClick = (go) =>
            {
                TeamFrame.ActiveFrameByCamp(_campTeamProp.ID);
            };

            Script.MaskListener.onClick = (go) =>
            {
                App.UI.DeActive(ID);
            };

            // Lets the tutorial manager find the play button under this key.
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnPlayListener, "camp_hint_play");
        }

        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (_isopen)
        {
            RefreshOpen();
        }
        else
        {
            RefreshUnOpen();
        }

        NGUITools.SetActive(Script.OpenObj, _isopen);
        NGUITools.SetActive(Script.UnOpenObj, !_isopen);
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.gameObject : null, true, (go) =>
        {
            // The viewport flag is set only after the scale-in finishes.
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.gameObject : null, false, (go) =>
            {
                base.DeActive();
            });
    }

    public static void ActiveFrame(CampTeamProp campTeamProp)
    {
        var frame = App.UI.GetFrame(FrameID.CAMP_HINT_FRAME) as CampHintFrame;
        if (frame != null)
        {
            frame._campTeamProp = campTeamProp;
            frame._isopen = true;
        }
        // Activates even when the frame lookup failed and nothing was stored.
        App.UI.Active(FrameID.CAMP_HINT_FRAME);
    }

    public static void ActiveFrame(int campBoxIndex, CampTeamProp campTeamProp)
    {
        var frame = App.UI.GetFrame(FrameID.CAMP_HINT_FRAME) as CampHintFrame;
        if (frame != null)
        {
            frame._isopen = false;
            frame._campTeamProp = campTeamProp;
            frame._campBoxIndex = campBoxIndex;
        }
        App.UI.Active(FrameID.CAMP_HINT_FRAME);
    }

    private void RefreshOpen()
    {
        if (Script != null && _campTeamProp != null)
        {
            Script.LabNameLabel.text = _campTeamProp.Name + "(" + _campTeamProp.ID + "/15)";

            foreach (GameObject go in goList)
            {
                NGUITools.Destroy(go);
            }

            goList.Clear();

            for (int i = 0; i < _campTeamProp.Heros.Count; i++)
            {

                GameObject heroGo = App.UI.InsHeroIconTmp(Script.HerosGrid.transform, Script.HerosGrid.gameObject.layer);

                NGUITools.SetActive(heroGo, true);

                HeroIconScript script = heroGo.GetComponent<HeroIconScript>();

                UnitProp.RefresUIWithHp(script, _campTeamProp.Heros[i]);
                UnitProp.ShowEpBar(script, false);

                goList.Add(heroGo);
            }

            // The texture is loaded asynchronously, so the icon can change after Refresh has
            // returned. The callback builds a ColoredMask material and borrows the mask texture
            // from the shared hero icon template.
            UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, _campTeamProp.Icon + ".bundle"),
                (tex) =>
            {
                Material mat = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));

                Script.PlayerIconTexture.material = mat;
            });

            // Asks the grid to lay out the newly added icons again.
            Script.HerosGrid.repositionNow = true;
            NGUITools.SetActive(Script.BtnPlayListener.gameObject, !_campTeamProp.Cleared);
        }
    }

    private void RefreshUnOpen()
    {
        // The box view shows only the first entry of AwardCounts.
        int award = _campTeamProp.AwardCounts[0];
        Script.GoldLabel.text = award.ToString();
    }
}
