/*
 * Widgets of one sweep result row: title, coin, exp and items.
 */
using UnityEngine;

public class MopupAwardItemNGUI : MonoBehaviour
{
    public UILabel MutiItemTitleLabel;
    public UILabel MultiCoinLabel;
    public UILabel MultiExpLabel;
    public UIGrid MultiItemsGrid;
}
