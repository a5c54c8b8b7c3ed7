/*
 * Binds a sign-in entry's widgets: gold icon, item or hero icon, count and VIP labels, and a mask.
 * It also supplies a click listener.
 */
using UnityEngine;

public class SignScript : MonoBehaviour
{
    //这里是gold
    public UISprite GoldIcon;
    public ItemIconScript ItemScript;
    public HeroIconScript HeroScript;
    public UILabel LabCount;
    public UILabel LabVIP;
    public GameObject DoubleObj;
    public UISprite SignBG;
    public GameObject SignMask;
    public UIEventListener Listener
{
    get{
        UIEventListener listener = gameObject.GetComponent<UIEventListener>();
        // Adds the listener on first access, so callers never receive null.
        if (!listener)
        {
            listener = gameObject.AddComponent<UIEventListener>(); 
        }
        return listener;
    }
}

}
