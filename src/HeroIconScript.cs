/*
 * Holds a hero icon's widgets: frames, level, stars, HP and energy sliders, and a death object.
 * Listener only looks up an attached UIEventListener and returns null if there is none.
 */
using UnityEngine;

public class HeroIconScript : MonoBehaviour
{
    public UITexture BG;
    public UITexture BGEx;
    public UITexture Icon;
    public UISprite Hint;
    public UILabel Level;
    public UISprite Select;
	public NGUIGridCenter StarGrid;
	// 这是背景框
	public UISprite Bord;
	// 这是星星背景
	public UISprite[] Stars;
	// 血条
    public UISlider HpBar;
	// 能量条
	public UISlider EpBar;
	// 死亡图片
	public GameObject Death;
    public UIEventListener Listener
{
    get{ return gameObject.GetComponent<UIEventListener>(); }
}

}
