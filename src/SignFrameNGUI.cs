/*
 * Holds the close button that SignFrame wires to the hub's back action.
 */
using UnityEngine;

public class SignFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnCloseListener;
}
