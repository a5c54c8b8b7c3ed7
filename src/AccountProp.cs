/*
 * Holds the signed-in account's identity, password, chosen server and sound settings, and moves
 * them to and from PlayerPrefs. LoadSetting restores everything from stored keys, and SaveSetting
 * writes it back under the same keys. ParseWrap fills the identity from a server wrap. The three
 * sound properties pass each new value straight to AudioMgr, so loading the settings also applies
 * them.
 */
using System;
using UnityEngine;

internal class AccountProp
{
    #region fields
	/// <summary>
	/// These back the sound properties; the initial values hold only until LoadSetting runs, and
	/// its defaults differ (BGM 0.4).
	/// </summary>
	private bool _soundOpen = true;
	private float _bgmVolume = 1.0f;
	private float _seVolume = 1.0f;
    #endregion
    #region properties
    public long UID
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    public string AttachName
    {
		get;
		set;
    }
    public string Password
    {
		get;
		set;
    }
    public ServerConf.ServerInfo ServerInfo
    {
		get;
		set;
    }
    public bool SoundOpen
    {
		get
		{
			return _soundOpen;
		}
		set
		{
			_soundOpen = value;
			// Turning sound off mutes both music and effects; turning it on enables both again.
			AudioMgr.DisableBGM(!_soundOpen);
			AudioMgr.DisableSE(!_soundOpen);
		}
    }
    public float BGMVolume
    {
		get
		{
			return _bgmVolume;
		}
		set
		{
			_bgmVolume = value;
			AudioMgr.SetBMGVolume(_bgmVolume);
		}
    }
    public float SEVolume
    {
		get
		{
			return _seVolume;
		}
		set
		{
			_seVolume = value;
			AudioMgr.SetSEVolume(_seVolume);
		}
    }
    #endregion
    #region method
    /// <summary>
    /// Only the identity fields change; Password, ServerInfo and the sound settings keep their
    /// current values.
    /// </summary>
    public void ParseWrap(AccountWrap wrap)
    {
        UID = wrap.uid;
		Name = wrap.name;
		AttachName = wrap.attachName;
    }
    
    public void LoadSetting()
    {
		// PlayerPrefs.GetString yields an empty string for a missing key, so a first run leaves
		// these empty rather than null.
		Name = PlayerPrefs.GetString("account");
		AttachName = PlayerPrefs.GetString("attach_account");
		Password = PlayerPrefs.GetString("password");
		// With no stored string, ServerInfo keeps whatever it held; a string the constructor
		// rejects sets it to null.
		string serverInfoString = PlayerPrefs.GetString("serverInfo");
		if (!string.IsNullOrEmpty(serverInfoString))
		{
			try
            {
				ServerInfo = new ServerConf.ServerInfo(serverInfoString);
            }
			catch (Exception)
            {
				ServerInfo = null;
            }
		}
		// Assigning through the properties rather than the fields also applies each value to
		// AudioMgr. Missing keys fall back to sound on, BGM 0.4 and SE 1.
		SoundOpen = PlayerPrefs.HasKey("soundOpen") ? (PlayerPrefs.GetInt("soundOpen") > 0) : true;
		BGMVolume = PlayerPrefs.HasKey("BGMVolume") ? PlayerPrefs.GetFloat("BGMVolume") : 0.4f;
		SEVolume = PlayerPrefs.HasKey("SEVolume") ? PlayerPrefs.GetFloat("SEVolume") : 1f;
		
		Debug.LogError("load account="+Name);
    }
    
    public void SaveSetting()
    {
		Debug.LogError("save account="+Name);
		PlayerPrefs.SetString("account", Name);
		PlayerPrefs.SetString("attach_account", AttachName);
		// The password stays in memory only; a copy saved in plain text before is removed.
		PlayerPrefs.DeleteKey("password");
		// A null ServerInfo leaves any earlier saved server string in place.
		if (ServerInfo != null)
		{
			PlayerPrefs.SetString("serverInfo", ServerInfo.ToString());
		}
		// Stored as 1 or 0; LoadSetting treats any value above zero as on.
		PlayerPrefs.SetInt("soundOpen", SoundOpen ? 1 : 0);
		PlayerPrefs.SetFloat("BGMVolume", BGMVolume);
		PlayerPrefs.SetFloat("SEVolume", SEVolume);
    }
    #endregion
}
