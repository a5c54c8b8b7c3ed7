using UnityEngine;

public class ItemBagFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Holds one item icon per owned item, named by the item id.
    /// </summary>
    public UIGrid ItemsGrid;
}
