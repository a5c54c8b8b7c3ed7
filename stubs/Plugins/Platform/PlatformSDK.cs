// Stand-in for the Android platform SDK (sign-in and billing host): the activity behind AndroidJavaClass("com.unity3d.player.UnityPlayer").currentActivity, answering by messages to the GameObject named in Init, on a later frame
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlatformSDK
{
	public const string CLASS_NAME = "com.unity3d.player.UnityPlayer";

	// the account signed in on Login (the SDK's uid)
	public static string Account = "player1";
	// null: the token the SDK issues for Account; any other value is what Login hands out instead
	public static string Token;
	// what Pay answers: unpaid unless a test sets "success"
	public static string PayResult = "cancel";
	public static bool ToolBarShown { get; private set; }
	public static PlatformSDK Instance { get; private set; }

	string m_Target;
	readonly List<KeyValuePair<int, KeyValuePair<string, string>>> m_Pending = new List<KeyValuePair<int, KeyValuePair<string, string>>>();
	GameObject m_Pump;

	/// <summary>Makes the activity the Android bridge reaches (called by the start).</summary>
	public static void Register()
	{
		Instance = new PlatformSDK();
		AndroidJavaClass.Hosts[CLASS_NAME] = Instance;
	}

	/// <summary>The token issued for a uid; the login check recomputes it by the same rule.</summary>
	public static string TokenFor(string uid)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("sdk-stand-in:" + uid));
		return Convert.ToHexString(hash).ToLowerInvariant().Substring(0, 32);
	}

	/// <summary>A test's call: the user picks another account in the SDK's account manager.</summary>
	public static void SwitchAccount(string account)
	{
		Account = account;
		Instance.ChangeAccount();
	}

	public void Init(string objName) { m_Target = objName; }

	public void Login() { Send("LoginCallBack", Account + "," + (Token ?? TokenFor(Account))); }

	// the switch is answered, then the new account signs in
	public void ChangeAccount()
	{
		Send("SwitchCallBack", Account);
		Login();
	}

	public void Quit() { Send("QuitCallBack", null); }

	public void Pay(string orderInfo, int amount, string goodName, string roleName, string roleID, string currency)
	{
		Debug.Log("PlatformSDK: pay " + amount + " for " + orderInfo + " " + goodName + ", answer " + PayResult);
		Send("PayCallBack", PayResult);
	}

	public void ShowToolBar(bool isShow) { ToolBarShown = isShow; }

	void Send(string method, string arg)
	{
		if (m_Target == null) { Debug.LogWarning("PlatformSDK: " + method + " before Init"); return; }
		m_Pending.Add(new KeyValuePair<int, KeyValuePair<string, string>>(Time.frameCount, new KeyValuePair<string, string>(method, arg)));
		if (!m_Pump)
		{
			m_Pump = new GameObject("PlatformSDK");
			m_Pump.AddComponent<PlatformSDKPump>().sdk = this;
		}
	}

	internal void Deliver()
	{
		foreach (var p in m_Pending.ToArray())
		{
			if (p.Key >= Time.frameCount) continue;
			m_Pending.Remove(p);
			GameObject go = GameObject.Find(m_Target);
			if (go == null) { Debug.LogWarning("PlatformSDK: no object " + m_Target + " for " + p.Value.Key); continue; }
			if (p.Value.Value == null) go.SendMessage(p.Value.Key);
			else go.SendMessage(p.Value.Key, p.Value.Value);
		}
	}
}

// hands the SDK's queued answers out on the frames after they were made
public class PlatformSDKPump : MonoBehaviour
{
	internal PlatformSDK sdk;

	void Update() { sdk.Deliver(); }
}
