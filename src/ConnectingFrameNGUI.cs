/*
 * Empty MonoBehaviour: adds a component of this type and nothing else.
 */
using UnityEngine;

public class ConnectingFrameNGUI : MonoBehaviour
{
}
