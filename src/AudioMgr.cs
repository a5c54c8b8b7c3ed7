/*
 * Plays background music and sound effects through two AudioSource components on one GameObject
 * that survives scene loads. Start must run first to create them; the clip callbacks drop requests
 * while the sources are absent. PlayBGM loads a clip asynchronously through UFResource, then
 * OnReqBGM fades any current music out with iTween before FadeinPlayBGM fades the new clip in.
 * Update must be called every frame to restart looping music that has stopped.
 */
using System;
using UnityEngine;
using UnityFramework.Resource;

internal class AudioMgr
{
    static AudioSource m_bgm = null;
    static AudioSource m_se = null;

    static itweenCompleteScript m_tweenScript;

    static bool m_bSetBGMClip = false;

    //configure
    static float m_bgmFadeinTime  = 3;
    /// <summary>
    /// Crossfades take 1 s down to silence, then 3 s back up to m_bgmVolume.
    /// </summary>
    static float m_bgmFadeoutTime = 1;
    /// <summary>
    /// Set when PlayBGM is called but read when a clip arrives, so with two requests in flight the
    /// later flag applies to both.
    /// </summary>
    static bool  m_bBGMLoop = true;

    static float m_seVolume = 1;
    /// <summary>
    /// Target of each fade-in; changing it does not alter music that is already playing.
    /// </summary>
    static float m_bgmVolume = 1;

    public static void PlayBGM(string audioName)
    {
        PlayBGM(audioName, true);
    }

    public static void PlayBGM(string audioName, bool isLoop)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        m_bBGMLoop = isLoop;
        
        // Loading is asynchronous: a name such as "battle" is requested as "battle.bundle" under
        // the audio path, and OnReqBGM receives the clip.
        UnityFramework.Resource.UFResource.ReqAudio(ResPathManager.GetResPath(ResPathManager.AudioPath, audioName + ".bundle"), OnReqBGM);
    }

    private static void OnReqBGM(AudioClip sound)
    {
        // Without Start, or after Clear, the loaded clip is dropped.
        if (m_bgm == null) return;

        if(sound != null)
        {
            UnityFramework.Resource.UFResource.AddResourceObjRef(sound);

            if(m_bgm.clip != null)
            {
                //fadeout the last if has
                m_tweenScript = m_bgm.gameObject.GetComponent<itweenCompleteScript>();
                if (m_tweenScript == null) m_tweenScript = m_bgm.gameObject.AddComponent<itweenCompleteScript>();
                
                iTween.AudioTo(m_bgm.gameObject, iTween.Hash("audiosource", m_bgm, "volume", 0, "time", m_bgmFadeoutTime, "oncomplete", "oncomplete"));
                // Assignment replaces any earlier handler, so only the newest clip fades in when
                // overlapping requests finish.
                m_tweenScript.onTweenCompleted = delegate(GameObject go)
                {
                    // StopBGM during the fade-out clears the clip, so the new music is not
                    // started.
                    if (m_bgm.clip == null) return;
                    FadeinPlayBGM(sound, m_bgmFadeinTime, m_bgmVolume);
                    m_tweenScript.onTweenCompleted = null;
                };
            }
            else
            {
                FadeinPlayBGM(sound, m_bgmFadeinTime, m_bgmVolume);
            }
        }
    }

    private static void FadeinPlayBGM(AudioClip clip, float length, float volume)
    {
        if(clip == null)
        {
            return;
        }
        m_bgm.clip = clip;
        m_bSetBGMClip = true;
        // A disabled source only keeps the clip; DisableBGM(false) starts it later.
        if(m_bgm.enabled)
        {
            m_bgm.loop = m_bBGMLoop;
            if (m_bBGMLoop)
            {
                m_bgm.Play();
            }
            else 
            {
                m_bgm.PlayOneShot(clip);
            }
            m_bgm.volume = 0;
            iTween.AudioTo(m_bgm.gameObject, iTween.Hash("audiosource", m_bgm, "volume", volume, "time", length));
        }
    }
    
    public static void StopBGM()
    {
        if (m_bgm)
        {
            m_bgm.Stop();
            // Clearing the clip makes a pending crossfade handler return early, and the flag below
            // stops Update from restarting the music.
            m_bgm.clip = null;
            m_bSetBGMClip = false;
        }
    }

    public static void PlaySE(string audioName)
    {
		if(string.IsNullOrEmpty(audioName)) return;
        PlaySE(audioName, m_seVolume);
    }

    public static void PlaySE(string audioName,float volumeScale)
    {
        // Each call loads the clip anew; the source and enabled checks happen when the clip
        // arrives, not when it is requested.
        UFResource.ReqAudio(ResPathManager.GetResPath(ResPathManager.AudioPath, audioName + ".bundle"),
        delegate(AudioClip sound)
        {
			if (m_se == null) return;
			if (!m_se.enabled) return;
			if (sound != null)
			{
				// A zero volume scale plays nothing, so effects can be muted.
				if (Math.Abs(volumeScale) < float.Epsilon) return;
				m_se.PlayOneShot(sound, volumeScale);
			}
        });
    }

    public static void SetBMGVolume(float volume)
    {
        m_bgmVolume = volume;
    }

    public static void SetSEVolume(float volume)
    {
        m_seVolume = volume;
    }

    public static void DisableBGM(bool flag)
    {
        // Already in the requested state, nothing changes; for example, DisableBGM(true) on a
        // disabled source returns here.
        if (m_bgm.enabled == !flag) return;
        if (!flag)
        {
            m_bgm.enabled = !flag;
            // FadeinPlayBGM returns at once when no clip was ever set.
            if (!m_bgm.isPlaying)
            {
                // Fades back in to the music volume, even if it was paused mid-fade.
                FadeinPlayBGM(m_bgm.clip, m_bgmFadeinTime, m_bgmVolume);
            }
        }
        else
        {
            m_bgm.Pause();
            m_bgm.enabled = !flag;
        }
    }

    public static void DisableSE(bool flag)
    {
        if (m_se.enabled == !flag) return;
        m_se.enabled = !flag;
    }

    /// <summary>
    /// Calling again makes another GameObject and listener but keeps the existing sources.
    /// </summary>
    public static void Start()
    {
        GameObject _AudioMgr = new GameObject("Audio");
        GameObject.DontDestroyOnLoad(_AudioMgr);
        m_tweenScript = _AudioMgr.AddComponent<itweenCompleteScript>();
        _AudioMgr.AddComponent<AudioListener>();
        if (m_bgm == null)
        {
            m_bgm = _AudioMgr.AddComponent<AudioSource>();
            m_bgm.loop = true;
            m_bgm.clip = null;
            m_bSetBGMClip = false;
            m_bgm.playOnAwake = false;
        }
        if (m_se == null)
        {
            m_se = _AudioMgr.AddComponent<AudioSource>();
            m_se.loop = false;
            m_se.clip = null;
            m_se.playOnAwake = false;
        }
    }

    public static void Update()
    {
        // Paused music is not resumed here because DisableBGM disables the source while paused.
        if (m_bgm && m_bgm.enabled && m_bSetBGMClip && !m_bgm.isPlaying && m_bBGMLoop)
        {
            m_bgm.Play();
        }
    }

    public static void Clear()
    {
        if (m_bgm != null)
        {
            // Both sources live on this object, so the effects source goes with it; nulling them
            // lets Start rebuild.
            GameObject.Destroy(m_bgm.gameObject);
        }

        m_bgm = null;
        m_se = null;
    }
}
