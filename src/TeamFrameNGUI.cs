using UnityEngine;

public class TeamFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Holds one hero icon a hero of the player (Hero0, Hero1, ...), tapped to pick it.
    /// </summary>
    public UIGrid HerosGrid;
    public UIEventListener BtnStartListener;
}
