using UnityEngine;

public class MsgFrameNGUI : MonoBehaviour
{
    public UILabel LabDescLabel;
    /// <summary>
    /// The three buttons share one parent, the dialog body that is scaled in and out.
    /// </summary>
    public UIEventListener BtnOkListener;
    public UIEventListener BtnYesListener;
    public UIEventListener BtnNoListener;
}
