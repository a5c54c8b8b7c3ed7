using System;
using UnityEngine;

/// <summary>
/// Receives iTween's "oncomplete" message on its object and passes it on to a delegate.
/// </summary>
public class itweenCompleteScript : MonoBehaviour
{
    public Action<GameObject> onTweenCompleted;

    void oncomplete()
    {
        if (onTweenCompleted != null)
        {
            onTweenCompleted(gameObject);
        }
    }
}
