/*
 * Holds a skill entry's widgets. Listener returns the attached UIEventListener or null, and BtnAdd
 * is a separate listener.
 */
using UnityEngine;

public class HeroSkillScript : MonoBehaviour
{
    public UITexture Icon;
    public UILabel Name;
    public UILabel State;
    public UISprite Bord;
    public UIEventListener BtnAdd;
    public UILabel CoinLab;
    public UISprite CoinSpr;

    public UIEventListener Listener
    {
        get { return gameObject.GetComponent<UIEventListener>(); }
    }
}
