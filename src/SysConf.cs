/*
 * Holds key/value configuration read from text, with typed properties that fall back to built-in
 * defaults for missing keys. Load requests config.txt; OnLoaded clears the map and parses it,
 * then, outside the web player, requests the URL config named by URLS_CONFIG and parses that on
 * top, so its keys override. Loaded turns true and onLoaded fires only after both stages. SaveConf
 * writes a subset of keys back to config.txt in the persistent folder, and SysDef supplies the
 * constants and platform-dependent default paths.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using UnityFramework.Resource;

class SysConf
{
    // configure
    private static Dictionary<string,string> confMap = new Dictionary<string,string>();
    public delegate void OnConfLoaded();
    /// <summary>
    /// Raised once per Load, after the URL config is parsed, or after config.txt alone on the web
    /// player.
    /// </summary>
    public static OnConfLoaded onLoaded;

    private static bool loaded = false;
    private static bool urlsLoaded = false;      

	/// <summary>
	/// The setter stores the dotted form, so 1002003 becomes "1.2.3"; the getter parses it back.
	/// </summary>
	public static int VERSION_INT
	{
		get { return parseVersionInt(SysConf.VERSION); }
		set 
		{
			if(!confMap.ContainsKey("VERSION"))
			{
			    confMap.Add("VERSION", string.Empty);
			}
			confMap["VERSION"] = parseVersionToString(value); 
		}
	}

    public static string VERSION
    {
		get { return confMap.ContainsKey("VERSION") ? confMap["VERSION"] : SysDef.DEFAULT_VERSION; }
    }

    public static string PLATFORM
    {
		get { return confMap.ContainsKey("PLATFORM") ? confMap["PLATFORM"] : "app"; }
    }
		
	public static bool LOCAL_TEST
	{
        // bool.Parse and Convert.ToBoolean accept only true or false in any case; a value such as
        // "1" throws FormatException.
        get {return confMap.ContainsKey("LOCAL_TEST") ? bool.Parse(confMap["LOCAL_TEST"]) : false;}
	}

    public static bool LOAD_RES_FROM_CACHE
    {
        get { return confMap.ContainsKey("LOAD_RES_FROM_CACHE")?Convert.ToBoolean(confMap["LOAD_RES_FROM_CACHE"]):false; }
    }

    public static bool SHOW_SYS_INFO
    {
        get { return confMap.ContainsKey("SHOW_SYS_INFO") ? Convert.ToBoolean(confMap["SHOW_SYS_INFO"]) : false; }
    }

    public static bool LOG_TO_UI
    {
        get { return confMap.ContainsKey("LOG_TO_UI") ? Convert.ToBoolean(confMap["LOG_TO_UI"]) : true; }
    }

    public static bool DEBUG
    {
        get { return confMap.ContainsKey("DEBUG") ? Convert.ToBoolean(confMap["DEBUG"]) : true; }
    }

    public static int TIME_ZONE
    {
        // Hours from UTC, 8 when unset; ClockMgr turns it into a tick offset.
        get { return confMap.ContainsKey("TIME_ZONE") ? Convert.ToInt32(confMap["TIME_ZONE"]) : 8; }
    }

    public static string LOCAL_RES_URL
    {
        get { return confMap.ContainsKey("LOCAL_RES_URL") ? confMap["LOCAL_RES_URL"] : SysDef.DEFAULT_RES_URL; }
    }

    public static string URLS_CONFIG
    {
        // Without the key, the URL config is requested from the default resource URL itself.
        get { return confMap.ContainsKey("URLS_CONFIG") ? confMap["URLS_CONFIG"] : SysDef.DEFAULT_RES_URL; }
    }

	public static string ANNOUNCEMENT_URL
	{
        get { return confMap.ContainsKey("ANNOUNCEMENT_URL") ? confMap["ANNOUNCEMENT_URL"] : String.Empty; }
	}
	
	public static string VERIFY_VERSION
	{
		get { return confMap.ContainsKey("VERIFY_VERSION") ? confMap["VERIFY_VERSION"] : String.Empty; }
	}
	
	public static string ONLINE_RES_URL
	{
		get { return confMap.ContainsKey("ONLINE_RES_URL") ? confMap["ONLINE_RES_URL"] : SysDef.DEFAULT_RES_URL; }
	}
	
	public static string VERIFY_RES_URL
	{
		get { return confMap.ContainsKey("VERIFY_RES_URL") ? confMap["VERIFY_RES_URL"] : SysDef.DEFAULT_RES_URL; }
	}
	
	public static string REMOTE_RES_URL
	{
		get 
		{
			// The web player always uses the default resource URL and ignores the remote keys.
			if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
			{
				return SysDef.DEFAULT_RES_URL;
			}
			
			// With no VERIFY_VERSION the online URL is used; otherwise a VERSION of "1.2.3"
			// (1002003) against "1.2.0" (1002000) is at or above it and picks the verify URL.
			if(String.IsNullOrEmpty(VERIFY_VERSION)) return ONLINE_RES_URL;
				
			return IS_VERIFY_VERSION ? VERIFY_RES_URL : ONLINE_RES_URL;
		}
	}
	
    public static bool IS_VERIFY_VERSION
    {
        get
        {
            // A malformed string counts as 0, which every parsed version reaches.
            int nowVersion = parseVersionInt(VERSION);
            int verifyVersion = parseVersionInt(VERIFY_VERSION);
            return nowVersion >= verifyVersion;
        }
    }

    public static string SERVERS_URL
    {
		// A new GUID on each read gives a different URL every time the property is read.
		get { return REMOTE_RES_URL + "servers.txt?guid" + SysUtil.CreateGUID(); }
    }


    public static bool FORCE_TUTORIAL
    {
        get { return confMap.ContainsKey("FORCE_TUTORIAL") ? bool.Parse(confMap["FORCE_TUTORIAL"]) : false; }
    }

    public static string LOGIN_URL
    {
        get { return confMap.ContainsKey("LOGIN_URL") ? confMap["LOGIN_URL"] : "http://login.game.example/gm/Plat/Hdong"; }
    }

    public static string CRASHREPORT_URL
    {
        get 
		{
            return confMap.ContainsKey("CRASHREPORT_URL") ? confMap["CRASHREPORT_URL"] : SysDef.DEFAULT_CRASHREPORT_URL;
        }
    }

    public static string UPGRADE_URL
    {
        get 
        {
            // REMOTE_RES_URL is prefixed even to the default, which is itself a full URL. SaveConf
            // writes back only the part after the prefix.
            return REMOTE_RES_URL + (confMap.ContainsKey("UPGRADE_URL") ? confMap["UPGRADE_URL"] : SysDef.DEFAULT_UPGRADE_URL);
        }
    }

    public static bool USE_UPGRADE
    {
        get
        {
            return confMap.ContainsKey("USE_UPGRADE") ? bool.Parse(confMap["USE_UPGRADE"]) : false;
        }
    }

    public static bool Loaded
    {
        // Stays false from the start of Load until both stages have parsed.
        get { return loaded && urlsLoaded; }
    }

    public static void Load()
    {
        // Resetting first makes Loaded false for the whole reload.
        loaded = false;
        urlsLoaded = false;
        UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "config.txt"), OnLoaded);
    }

    private static void OnURLsLoaded(string text)
    {
        // There is no Clear here, so config.txt keys missing from the URL config keep their
        // values.
        ParseText(text);
        urlsLoaded = true;
        DebugInfos();
        if (onLoaded != null) onLoaded();
    }

	
	private static void OnLoaded(String text)
	{
        // Drops values from any earlier Load before the new text is parsed.
        confMap.Clear();
        ParseText(text);
        loaded = true;

        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            // URLS_CONFIG is read only after config.txt is parsed, so that file can set it; the
            // GUID query gives each request a distinct URL.
            UFResource.ReqText(URLS_CONFIG + "?guid=" + SysUtil.CreateGUID(), OnURLsLoaded);
        }
        else
        {
            urlsLoaded = true;
            if (onLoaded != null) onLoaded();
        }
	}

    private static void ParseText(string text)
    {
        // Null or empty text leaves the map unchanged.
        if (text == null || text == string.Empty)
        {
            return;
        }
 
        char[] trimChars = new char[] { ' ', '\n', '\t', '\r' };

        System.IO.StringReader sr = new System.IO.StringReader(text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            string s = line.Trim(trimChars);
            // After trimming, lines starting with # and blank lines are skipped.
            if (s.StartsWith("#") || s == string.Empty)
            {
                continue;
            }

            string[] arrs = s.Split(new char[] { '=' });
            if (arrs.Length != 2)
            {
                continue;
            }

            // Keys are trimmed and upper-cased, which is why the properties look them up with
            // upper-case literals; " version =1.0.0" sets VERSION.
            var key = arrs[0].Trim().ToUpper();
            var val = arrs[1].Trim(trimChars);

            // A key repeated in the text keeps its last value.
            if (confMap.ContainsKey(key))
            {
                confMap[key] = val;
            }      
            else
            {
                confMap.Add(key, val);
            }
        } 
    }


    /// <summary>
    /// Packs major.minor.patch as major × 1,000,000 + minor × 1,000 + patch, so "1.2.3" gives
    /// 1002003. Parts of 1000 or more spill into the next field ("1.1000.0" equals "2.0.0"), a
    /// major above 2147 overflows int, and a non-numeric part throws; other shapes give 0.
    /// </summary>
    public static int parseVersionInt(string versionStr)
    {
        string[] vArr = versionStr.Split(new char[] { '.' });
        int resNum = 0;
        if (vArr.Length == 3)
        {
            resNum += 1000 * 1000 * int.Parse(vArr[0].Trim());
            resNum += 1000 * int.Parse(vArr[1].Trim());
            resNum += int.Parse(vArr[2].Trim());
        }
        return resNum;
    }

    /// <summary>
    /// Logs the effective values, defaults included, once the URL config is parsed.
    /// </summary>
    private static void DebugInfos()
    {
		Logger.LogMsg("VERSION="+VERSION);
		Logger.LogMsg("LOAD_RES_FROM_CACHE=" + LOAD_RES_FROM_CACHE);
		Logger.LogMsg("SHOW_SYS_INFO=" + SHOW_SYS_INFO);
		Logger.LogMsg("LOG_TO_UI=" + LOG_TO_UI);
		Logger.LogMsg("TIME_ZONE=" + TIME_ZONE);
		Logger.LogMsg("RES_URL=" + LOCAL_RES_URL);
		Logger.LogMsg("SERVERS_URL=" + SERVERS_URL);
        Logger.LogMsg("FORCE_TUTORIAL=" + FORCE_TUTORIAL);
        Logger.LogMsg("UPGRADE_URL=" + UPGRADE_URL);
        Logger.LogMsg("USE_UPGRADE=" + USE_UPGRADE);
        
	}
	
	/// <summary>
	/// Does nothing where PERSISTENT_RES_URL is empty; only the ten keys below are written, so keys
	/// such as LOGIN_URL or ONLINE_RES_URL are not kept.
	/// </summary>
	public static void SaveConf()
	{
        if (SysDef.PERSISTENT_RES_URL != string.Empty)
        {
            using (FileStream fs = new FileStream(SysDef.PERSISTENT_RES_URL + "/config.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // Truncates the file so a shorter config leaves no tail of the old one.
                fs.SetLength(0);
                StreamWriter sw = new StreamWriter(fs);
                // VERSION is written after a round trip through its number, so "01.2.3" is saved
                // as "1.2.3" and a malformed version as "0.0.0".
                sw.WriteLine(GetEncodingString("VERSION", parseVersionToString(VERSION_INT)));
                sw.WriteLine(GetEncodingString("TIME_ZONE", TIME_ZONE.ToString()));
                sw.WriteLine(GetEncodingString("SHOW_SYS_INFO", SHOW_SYS_INFO.ToString()));
                sw.WriteLine(GetEncodingString("LOG_TO_UI", LOG_TO_UI.ToString()));
                sw.WriteLine(GetEncodingString("LOAD_RES_FROM_CACHE", LOAD_RES_FROM_CACHE.ToString()));
                sw.WriteLine(GetEncodingString("CRASHREPORT_URL", CRASHREPORT_URL.ToString()));
                sw.WriteLine(GetEncodingString("LOCAL_TEST", LOCAL_TEST.ToString()));
                sw.WriteLine(GetEncodingString("FORCE_TUTORIAL", FORCE_TUTORIAL.ToString()));
                sw.WriteLine(GetEncodingString("UPGRADE_URL", UPGRADE_URL.Substring(REMOTE_RES_URL.Length)));
                sw.WriteLine(GetEncodingString("USE_UPGRADE", USE_UPGRADE.ToString()));
                sw.Flush();
                sw.Close();
            }
        }
	}
	
	private static string GetEncodingString(string key, string value)
	{
		// Written as "KEY = value", which ParseText reads back because it trims around the '='.
		return key + " = " + value;
	}
	
	/// <summary>
	/// Splits by 1,000,000 and 1,000 without padding: 1002003 gives "1.2.3".
	/// </summary>
	private static string parseVersionToString(int vNum)
	{
		int main = vNum / (1000 * 1000);
		vNum -= main * (1000 * 1000);
		int son = vNum / (1000);
		vNum -= son * 1000;
		return main.ToString() + "." + son.ToString() + "." + vNum.ToString();
	}

    /// <summary>
    /// Creates res, then a platform folder with fixed subfolders; the Windows and OSX editors and
    /// the Windows player share the webplayer folder.
    /// </summary>
    public static void InitPersistentFolder()
    {
        CreateDirectory(Application.persistentDataPath + "/res");
        string platformPath = string.Empty;
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            platformPath = Application.persistentDataPath + "/res/webplayer";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformPath = Application.persistentDataPath + "/res/ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            platformPath = Application.persistentDataPath + "/res/android";
        }
        // Platforms outside the branches above have no persistent tree (PERSISTENT_RES_URL is empty).
        if (platformPath == string.Empty) return;
        CreateDirectory(platformPath);
        CreateDirectory(platformPath + "/animation");
        CreateDirectory(platformPath + "/conf");
        CreateDirectory(platformPath + "/FX");
        CreateDirectory(platformPath + "/ngui");
        CreateDirectory(platformPath + "/spriteCollection");
        CreateDirectory(platformPath + "/text");
        CreateDirectory(platformPath + "/texture");
        CreateDirectory(platformPath + "/tk2dUI");
        CreateDirectory(platformPath + "/audio");
        CreateDirectory(platformPath + "/shader");
    }

    private static void CreateDirectory(string path) 
    {
        // Directory.CreateDirectory also builds missing parents; the Exists check just skips
        // folders that are already there.
        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        if (!directoryInfo.Exists)
        {
            System.IO.Directory.CreateDirectory(path);
        }
    }
}


/// <summary>
/// Build-wide constants plus platform-dependent default locations for resources and the persistent
/// copy.
/// </summary>
class SysDef
{
    public const int TARGET_FPS = 60;
    public const long PING_MILLIS = 10000;
    /// <summary>
    /// A 1 MiB cap, with 256 bytes as the default size.
    /// </summary>
    public const int PACKET_MAX_LEN = 1048576;
    public const int PACKET_DEFAULT_LEN = 256;
    // configure defalut values
    public const string DEFAULT_VERSION = "0.0.0";
    public const string DEFAULT_CRASHREPORT_URL = "http://www.game-server.example:8080/lol/crashlog/update.php";
    public const string DEFAULT_UPGRADE_URL = "http://www.game-server.example:8080/lol/upgrade/";
    public static string DEFAULT_RES_URL
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    return "file:///" + Application.dataPath + "/../../res/android/";
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    return "webplayer/";
                case RuntimePlatform.Android:
                    return Path.Combine(Application.streamingAssetsPath, "res/android/");
                case RuntimePlatform.IPhonePlayer:
                    return "file:///" + Application.dataPath + "/res/ios/";
                case RuntimePlatform.WindowsPlayer:
                    return "file:///" + Application.dataPath + "/../../res/webplayer/";
				default:
					return "file:///" + Application.dataPath + "/res/";
            }
        }
    }

    // config from persistent files configure 
    public static string PERSISTENT_RES_URL
    {
        get
        {
            // An empty value means no persistent config, so SaveConf skips writing on the web
            // player and on any unlisted platform.
            switch (Application.platform)
            {
			    case RuntimePlatform.OSXEditor:
			    case RuntimePlatform.WindowsEditor: 
				    return Application.persistentDataPath + "/res/webplayer/";
				case RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.WindowsWebPlayer:
					return string.Empty;
				case RuntimePlatform.IPhonePlayer:
				    return Application.persistentDataPath + "/res/ios/";
				case RuntimePlatform.Android:
					return Application.persistentDataPath + "/res/android/";
				default:
				    return string.Empty;
            }
        }
    }

}
