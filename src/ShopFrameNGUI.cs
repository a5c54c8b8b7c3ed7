using UnityEngine;

public class ShopFrameNGUI : MonoBehaviour
{
    public UIGrid GoodsGrid;
    /// <summary>
    /// Good template, cloned once per good under GoodsGrid.
    /// </summary>
    public ShopGoodScript GoodTmpScript;
}
