// Stand-in for the game server: the requests, one method each, named as the client sends them; each answers with a message of the same name or an "error"
using System;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Requests
	{
		// the request needs a signed-in account (playerAuth or playerReconnect first)
		[System.AttributeUsage(System.AttributeTargets.Method)]
		public class NeedAccountAttribute : System.Attribute { }

		readonly Session m_Session;
		Server S => m_Session.Server;
		Account A => m_Session.Account;

		public Requests(Session session) { m_Session = session; }

		void Answer(string name, params object[] args) => m_Session.Send(name, args);
		// a TextConfig id (int) or a text
		void Error(object textOrID) => m_Session.Send("error", textOrID);

		// a new game day zeroes the day's buys, and each stage group's tries of an earlier day
		void RollDay()
		{
			DateTime today = GameDay(Server.NowMillis());
			if (A.Day != today) A.Player.dailyVigor = A.Player.dailyCoin = 0;
			A.Day = today;
			A.Groups.ForEach(g => { if (GameDay(g.lastTime) != today) g.dailyCount = 0; });
		}

		// (uid, version, os, isPlat, platName, channel, 5 extras): the account, its state, whether its first battle is due, its camps
		public void playerAuth(JsonElement[] a)
		{
			string uid = a[0].GetString();
			if (string.IsNullOrEmpty(uid)) { Error("no uid"); return; }
			m_Session.Account = S.FindOrCreate(uid);
			RollDay();
			Answer("playerAuth", A.State().Append(A.FirstBattle).Append(Camps(S, A).ToArray()).ToArray());
			// the first battle is played once: the next sign-in goes to the hall
			A.FirstBattle = false;
		}

		// (account, isAttach): the session resumes (its state and camps); an account this server has not kept (restarted) starts anew
		public void playerReconnect(JsonElement[] a)
		{
			string name = a[0].GetString();
			if (string.IsNullOrEmpty(name)) { Error("no account"); return; }
			m_Session.Account = S.FindOrCreate(name);
			RollDay();
			Answer("playerReconnect", A.State().Append(Camps(S, A).ToArray()).ToArray());
		}

		// the server's UTC milliseconds
		public void playerSyncTime(JsonElement[] a) => Answer("playerSyncTime", Server.NowMillis());

		// the session leaves its account; nothing is answered
		public void playerLogout(JsonElement[] a) => m_Session.Account = null;
	}
}
