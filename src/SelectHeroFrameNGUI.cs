using UnityEngine;

public class SelectHeroFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Holds one hero icon per owned hero, named by the icon it sets.
    /// </summary>
    public UIGrid HerosGrid;
    public UIEventListener BtnCloseListener;
}
