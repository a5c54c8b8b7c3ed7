/*
 * Holds an item icon's widgets, its star sprites with their backgrounds, and a Remove listener.
 * Listener returns the attached UIEventListener, or null when the object has none.
 */
using UnityEngine;

public class ItemIconScript:MonoBehaviour
{
    /// <summary>
    /// 边框
    /// </summary>
    public UISprite Bord;
    public UISprite SmallIcon;
    public UITexture BG;
    public UITexture BGEx;
    public UITexture Icon;
    public UILabel Count;
    public UISprite Select;
    public UISprite Hint;
	public GameObject StarBGRoot;
	public UISprite[] stars;
	public UISprite[] starsBG;

    public UIEventListener Listener
{
    get{ return gameObject.GetComponent<UIEventListener>(); }
}
    public UIEventListener Remove;
    public UISprite CountBG;
    public UISprite FumoBG;
}
