/*
 * Animation callback for a hit effect: when its clip finishes, the BeHit is destroyed and removed.
 * Events are ignored, and DeInit drops the reference.
 */
using UnityEngine;

internal class tk2dBeHitNormalEvent : ITk2dAniCallback
{
    private BeHit m_BeHit;

    public tk2dBeHitNormalEvent(BeHit hit)
    {
        m_BeHit = hit;
    }

    public void AnimationCompleted(string clipName)
    {
        m_BeHit.DestroyAndRemove();
    }

    public void AnimationEventTriggered(string clipName,
                                        string info)
    {
    }

    public void DeInit()
    {
        m_BeHit = null;
    }
}
