using UnityEngine;

public class StageInfoFrameNGUI : MonoBehaviour
{
    public UILabel TitleLabel;
    /// <summary>
    /// Holds the entries: stages cloned from StageTmp, groups from GroupTmp.
    /// </summary>
    public UIGrid StagesGrid;
    public UIEventListener StageTmpListener;
    public PVEHintScript GroupTmpScript;
    /// <summary>
    /// The stage shown: its name, vigor cost, fight and close buttons.
    /// </summary>
    public GameObject StageObj;
    public UILabel StageNameLabel;
    public UILabel StageVigorLabel;
    public UIEventListener BtnFightListener;
    public UIEventListener BtnCloseListener;
}
