/*
 * Declares what a platform layer provides: reading and setting the user ID, platform, server and
 * game login, payment setup and payment, a toolbar, pause, quit, update checks and role login.
 * Results come back through handlers registered with the Set...CallBack methods: a
 * PlatConfig.PayResult for payment, a string for login and switch, and no arguments for resume and
 * quit.
 */
using UnityEngine;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;

interface IPlatFuncs
{
	string GetUID();

	void SetUID(string uid);

	bool isPlat();

	string GetPlatName();

	int GetPlatPayConfig();

	void LoginPlat();

	void LoginServer();

	void LoginGame();

	bool isLogined();

	void SetPay(int goodID, int count, int amount, string goodName, string goodDesc);

	bool IsNeedPayID();

	void Pay(string payID);

	void PlatLoginResp(string loginResp);

	void ShowToolBar(bool isShow);

	bool isShowToolBarButton();

	void Pause();

	void Quit();

	void SetPayCallBack(System.Action<PlatConfig.PayResult> PayCallBack);

	void SetLoginCallBack(System.Action<string> loginCallBack);

	void SetSwitchCallBack(System.Action<string> switchCallBack);

	void SetResumeCallBack(System.Action resumeCallBack);

	void SetQuitCallBack(System.Action quitCallBack);

	void CheckUpdate();

	void RoleLogin();
}
