/*
 * Binds one hero entry's widgets for using an item, with a click listener created on demand.
 */
using UnityEngine;

public class HeroUseItemScript : MonoBehaviour
{
	/// <summary>
	/// Hides Behaviour.enabled, so setting it here leaves the component's state unchanged.
	/// </summary>
	public bool enabled;
	public UILabel NameLab;
	public UISprite TypeIcon;
    public HeroIconScript IconScript;
	public UISprite EatSpr;
	public UILabel UseLab;
	public UISprite ExpBar;
	public GameObject LvUPObj;
	public UILabel MaxLab;


    public UIEventListener Listener
	{
		get{
			UIEventListener listener = gameObject.GetComponent<UIEventListener>();
			if (listener == null)
			{
				listener = gameObject.AddComponent<UIEventListener>();
			}
			return listener;
		}
	}
}
