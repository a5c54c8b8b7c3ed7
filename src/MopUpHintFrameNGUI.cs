using UnityEngine;

public class MopUpHintFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Its parent is the dialog body.
    /// </summary>
    public UIEventListener BtnBackListener;
    public UILabel CoinLabel;
    public UILabel ExpLabel;
    public UIGrid ItemsGrid;
    public UIGrid ExtraItemsGrid;
    /// <summary>
    /// Its parent carries the clipping UIPanel.
    /// </summary>
    public UIGrid MultipleItemContainerGrid;
    /// <summary>
    /// Row template, cloned once per battle.
    /// </summary>
    public MopupAwardItemNGUI MopupAwardItem;
}
