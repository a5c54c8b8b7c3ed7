// Stand-in for the game server: TCP on 127.0.0.1, messages of a 4-byte big-endian length and UTF-8 JSON {"m": name, "a": [args]}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public class Server : IDisposable
	{
		internal static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { IncludeFields = true };

		public readonly Tables Tables;
		public readonly int Port;
		public readonly LoginCheck Login;
		// accounts by the platform uid they sign in with
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		// whether a new account must play the first (demo) battle before the hall
		public bool FirstBattle;
		// the level a new account starts at (with that level's exp from LevelConfig)
		public int StartLevel = 1;

		readonly TcpListener m_Listener;
		readonly List<Session> m_Sessions = new List<Session>();
		long m_NextUID = 100001;

		/// <summary>Listens on 127.0.0.1:port (0: the port servers.txt names) and runs the login check on port + 1.</summary>
		public static Server Start(int port = 0, string assetsDir = null)
		{
			assetsDir ??= FindAssets();
			if (port == 0) port = Tables.Int(File.ReadLines(Path.Combine(assetsDir, "res", "servers.txt")).First().Split(',')[3]);
			return new Server(port, assetsDir);
		}

		Server(int port, string assetsDir)
		{
			Tables = new Tables(Path.Combine(assetsDir, "res", "conf"));
			Port = port;
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			m_Listener.Start();
			Login = new LoginCheck(port + 1);
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public static long NowMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		// the repository's Assets folder, above the working directory or the program
		static string FindAssets()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Assets", "res", "conf"))) return Path.Combine(d.FullName, "Assets");
			throw new DirectoryNotFoundException("Assets/res/conf not found above " + Directory.GetCurrentDirectory());
		}

		internal Account FindOrCreate(string name)
		{
			if (!Accounts.TryGetValue(name, out Account account))
			{
				account = Accounts[name] = Account.Create(this, name, m_NextUID++);
				Console.WriteLine("GameServer: new account " + name + " uid " + account.UID);
			}
			return account;
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					Session s = new Session(this, m_Listener.AcceptTcpClient());
					lock (m_Sessions) m_Sessions.Add(s);
					new Thread(s.Run) { IsBackground = true }.Start();
				}
			}
			catch (Exception) { }   // stopped
		}

		internal void Closed(Session s) { lock (m_Sessions) m_Sessions.Remove(s); }

		public void Dispose()
		{
			m_Listener.Stop();
			Login.Dispose();
			lock (m_Sessions) foreach (Session s in m_Sessions.ToArray()) s.Close();
		}

		static int Main(string[] args)
		{
			// [port] [--first-battle] [--level N]: new accounts play the first (demo) battle before the hall, start at level N
			using Server server = Start(args.Length > 0 && !args[0].StartsWith("--") ? int.Parse(args[0]) : 0);
			server.FirstBattle = args.Contains("--first-battle");
			int level = Array.IndexOf(args, "--level");
			if (level >= 0) server.StartLevel = int.Parse(args[level + 1]);
			Console.WriteLine("GameServer: 127.0.0.1:" + server.Port + ", login check http://127.0.0.1:" + server.Login.Port + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}

	/// <summary>One client connection: reads its requests and runs each as the Requests method of that name.</summary>
	public class Session
	{
		public readonly Server Server;
		public Account Account;
		readonly TcpClient m_Client;
		readonly NetworkStream m_Stream;

		internal Session(Server server, TcpClient client)
		{
			Server = server;
			m_Client = client;
			m_Stream = client.GetStream();
		}

		internal void Run()
		{
			Requests requests = new Requests(this);
			try
			{
				byte[] head = new byte[4];
				while (true)
				{
					m_Stream.ReadExactly(head, 0, 4);
					byte[] body = new byte[head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]];
					m_Stream.ReadExactly(body, 0, body.Length);
					JsonElement msg = JsonSerializer.Deserialize<JsonElement>(body);
					string name = msg.GetProperty("m").GetString();
					JsonElement[] a = msg.GetProperty("a").EnumerateArray().ToArray();
					MethodInfo m = typeof(Requests).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					lock (Server)
					{
						if (m == null) Send("error", "unknown request " + name);
						else if (m.GetCustomAttribute<Requests.NeedAccountAttribute>() != null && Account == null) Send("error", "not signed in: " + name);
						else
						{
							try { m.Invoke(requests, new object[] { a }); }
							catch (TargetInvocationException e)
							{
								Console.WriteLine("GameServer: " + name + " failed: " + e.InnerException);
								Send("error", name + " failed: " + e.InnerException.Message);
							}
						}
					}
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is EndOfStreamException) { }
			finally { Close(); }
		}

		public void Send(string name, params object[] args)
		{
			byte[] body = JsonSerializer.SerializeToUtf8Bytes(new { m = name, a = args }, Server.JSON);
			byte[] packet = new byte[body.Length + 4];
			packet[0] = (byte)(body.Length >> 24);
			packet[1] = (byte)(body.Length >> 16);
			packet[2] = (byte)(body.Length >> 8);
			packet[3] = (byte)body.Length;
			Buffer.BlockCopy(body, 0, packet, 4, body.Length);
			try { m_Stream.Write(packet, 0, packet.Length); }
			catch (Exception) { }   // the reader sees the drop
		}

		internal void Close()
		{
			m_Client.Close();
			Server.Closed(this);
		}
	}
}
