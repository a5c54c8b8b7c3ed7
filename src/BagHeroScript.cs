/*
 * Binds one hero entry's widgets and supplies its click listener.
 */
using UnityEngine;

public class BagHeroScript : MonoBehaviour
{
	/// <summary>
	/// Hides Behaviour.enabled, so writing it through this type does not toggle the component.
	/// </summary>
	public bool enabled;
    public UILabel NameLab;
    public UISprite TypeIcon;
    public HeroIconScript IconScript;
    public GameObject[] EquipObjs;
	public UILabel FlagLab;
	public UISprite FlagBar;
    public UISprite NotiPoint;

    /// <summary>
    /// Adds a UIEventListener on first access, so callers always get one.
    /// </summary>
    public UIEventListener Listener
    {
        get
        {
            UIEventListener listener = gameObject.GetComponent<UIEventListener>();
            if (listener == null)
            {
                listener = gameObject.AddComponent<UIEventListener>();
            }
            return listener;
        }
    }
}
