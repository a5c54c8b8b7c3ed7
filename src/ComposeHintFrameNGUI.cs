/*
 * NGUI widget references for the compose dialog: source and result item icons, name, equipment,
 * fragment count, state and cost labels, and confirm and back buttons.
 */
using UnityEngine;

public class ComposeHintFrameNGUI : MonoBehaviour
{
    public ItemIconScript ItemIconSrcScript;
    public ItemIconScript ItemIconDestScript;
    public UILabel NameLabel;
    public UILabel EquipNameLabel;
    public UILabel FragCountLabel;
    public UILabel StateDescLabel;
    public UILabel CostLabLabel;
    public UIEventListener BtnConfrimCompseListener;
    /// <summary>
    /// Its parent is the dialog body.
    /// </summary>
    public UIEventListener BtnBackListener;
}
