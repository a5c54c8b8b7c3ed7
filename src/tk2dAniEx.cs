/*
 * Entity wrapper around a tk2d sprite animator whose clip library loads asynchronously. Load
 * creates the animator under the entity, parents the entity to the battle app, and requests the
 * library, setting the loaded flag when it arrives. The Play overloads chain down to the
 * five-argument form. That form lets subclasses veto a switch, ignores calls before loading,
 * activates the entity, and installs the callbacks. It then sets the clip's wrap mode and reports
 * the previous and new clip names to OnSwitchAnimtion. PlayFromFrame skips the veto, the load
 * check, activation and that report.
 */
using UnityEngine;

internal class tk2dAniEx : Entity
{
    protected tk2dSpriteAnimator m_Animator;
    protected tk2dSprite m_Sprite;
    /// <summary>
    /// Set inside the load callback, even when the animator was destroyed before the library
    /// arrived.
    /// </summary>
    private bool m_IsLoaded;

    public Color aColor
    {
        get { return m_Sprite.color; }
        set { m_Sprite.color = value; }
    }

    /// <summary>
    /// Subclasses override this to refuse a switch; forceSwitch is passed through for them to
    /// honor.
    /// </summary>
    protected virtual bool IsValidToSwitchAnimation(string name, bool forceSwitch)
    {
        return true;
    }

    protected virtual void OnSwitchAnimtion(string preAnim, string currentAnim)
    {
    }

    public void SetSpeed(float speed)
    {
        m_Animator.ClipFps = speed;
    }

    public bool IsPlaying(string name)
    {
        return m_Animator.IsPlaying(name);
    }

    public void Play(string name)
    {
        Play(name, tk2dSpriteAnimationClip.WrapMode.Loop);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode)
    {
        Play(name, mode, null);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode,
                     System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted)
    {
        Play(name, mode, aniCompleted, null);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode,
                     System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted,
                     System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> aniEventTriggered)
    {
        Play(name, mode, aniCompleted, aniEventTriggered, false);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode,
                     System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted,
                     System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> aniEventTriggered,
                     bool forceSwitch)
    {
        if (!IsValidToSwitchAnimation(name, forceSwitch))
        {
            return;
        }

        if (!m_IsLoaded)
        {
            return;
        }

        aIsActive = true;

        // Captured before playing, so OnSwitchAnimtion gets the old name; it is empty when nothing
        // has played yet.
        string preAnim = m_Animator.CurrentClip != null ? m_Animator.CurrentClip.name : string.Empty;

        // Callbacks are replaced, not added, so a Play with null callbacks clears the previous
        // clip's handlers. They are set before the clip lookup, so even a missing clip replaces
        // them.
        m_Animator.AnimationEventTriggered = aniEventTriggered;
        m_Animator.AnimationCompleted = aniCompleted;

        tk2dSpriteAnimationClip clip = m_Animator.GetClipByName(name);
        if (clip == null)
        {
            Debug.LogError("the clip is null ani name " + name + "  " + aObj.name);
            return;
        }

        // The wrap mode is written onto the clip object itself, not just this play request.
        clip.wrapMode = mode;
        m_Animator.Play(name);

        OnSwitchAnimtion(preAnim, name);
    }

    /// <summary>
    /// Works on whatever library the animator already has; unlike Play it does not wait for
    /// loading, activate the entity or call OnSwitchAnimtion.
    /// </summary>
    public void PlayFromFrame(string name, int frame, tk2dSpriteAnimationClip.WrapMode mode,
                              System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted,
                              System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> aniEventTriggered)
    {
        m_Animator.AnimationEventTriggered = aniEventTriggered;
        m_Animator.AnimationCompleted = aniCompleted;

        tk2dSpriteAnimationClip clip = m_Animator.GetClipByName(name);
        if (clip == null)
        {
            Debug.LogError("the clip is null ani name " + name);
            return;
        }

        clip.wrapMode = mode;
        m_Animator.PlayFromFrame(name, frame);
    }

    public void Pause()
    {
        m_Animator.Pause();
    }

    public void Resume()
    {
        m_Animator.Resume();
    }

    public void Load(string collectName, System.Action callback)
    {
        // The animator exists at once, but its Library is only set when the request completes, so
        // Play returns early until then.
        m_Animator = tk2dUtil.CreateTk2dAnimator(collectName, 12);
        m_Sprite = m_Animator.GetComponent<tk2dSprite>();
        // The animator's object lives under the entity, so destroying the entity destroys it.
        m_Animator.transform.parent = aTrans;
        aParent = BattleApp.aBattleApp.transform;
        aLocalScale = Vector3.one;

        ResManager.ReqSpriteAnimation(collectName, (tk2dSpriteAnimation anim) =>
        {
            m_IsLoaded = true;
            // Unity's destroyed-object check skips setup when the entity was destroyed before the
            // library arrived.
            if (!m_Animator)
            {
                return;
            }

            m_Animator.Library = anim;
            // The sprite collection is taken from the first frame of the first clip.
            m_Sprite.Collection = anim.clips[0].frames[0].spriteCollection;
            m_Sprite.scale = Vector3.one;
            m_Sprite.SetSprite(-1);

            if (callback != null)
            {
                callback();
            }
        });
    }

    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
