/*
 * Holds an equipment slot's widgets. Listener returns the attached UIEventListener, or null when
 * none is attached.
 */
using UnityEngine;

public class HeroEquipScript : MonoBehaviour
{
    public UITexture Icon;
	public UISprite Add;
    public UISprite State;
    public UISprite Bord;
	public UISprite[] Stars;

    public UIEventListener Listener
	{
		get{ return gameObject.GetComponent<UIEventListener>(); }
	}
	
}
