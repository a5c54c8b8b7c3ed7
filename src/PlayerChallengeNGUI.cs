using UnityEngine;

/// <summary>
/// One challenge slot of the arena screen.
/// </summary>
public class PlayerChallengeNGUI : MonoBehaviour
{
}
