/*
 * Server entry widgets. Listener returns the attached UIEventListener or null.
 */
using UnityEngine;

public class ServerScript : MonoBehaviour
{
    public UILabel Name;
    public UILabel State;
    public UIEventListener Listener
    {
        get { return gameObject.GetComponent<UIEventListener>();}
    }
}
