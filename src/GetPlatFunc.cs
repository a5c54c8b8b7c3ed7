using UnityEngine;

/// <summary>
/// Sits on the platform object and hands out its platform component as the IPlatFuncs the game calls.
/// </summary>
internal class GetPlatFunc : MonoBehaviour
{
    public IPlatFuncs Get()
    {
        return GetComponent<BasePlatFunc>() as IPlatFuncs;
    }
}
