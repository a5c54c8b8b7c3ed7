using UnityEngine;

/// <summary>
/// Widget references for one shop good.
/// </summary>
public class ShopGoodScript : MonoBehaviour
{
    public ItemIconScript IconScript;
    public UILabel NameLabel;
    public UILabel PriceLabel;

    public UIEventListener Listener
    {
        get { return gameObject.GetComponent<UIEventListener>(); }
    }
}
