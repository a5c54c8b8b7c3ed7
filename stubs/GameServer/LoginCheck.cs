// Stand-in for the platform's login check (HTTP on 127.0.0.1): accepts a token only if the sign-in SDK stand-in issued it for that uid
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class LoginCheck : IDisposable
	{
		public readonly int Port;
		// answers "maintain" while set
		public bool Maintain;
		readonly HttpListener m_Http = new HttpListener();

		public LoginCheck(int port)
		{
			Port = port;
			m_Http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_Http.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		// the SDK stand-in's own rule for the tokens it issues
		public static string TokenFor(string uid) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("sdk-stand-in:" + uid))).ToLowerInvariant().Substring(0, 32);

		/// <summary>The answer to a form with token and gameuserid: code 1 accepted, 2 refused.</summary>
		public string Check(string token, string uid)
		{
			if (Maintain) return "maintain";
			bool ok = !string.IsNullOrEmpty(uid) && token == TokenFor(uid);
			return ok ? "{\"state\":{\"code\":1}}" : "{\"state\":{\"code\":2,\"msg\":\"token refused\"}}";
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext ctx = m_Http.GetContext();
					string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					var form = System.Web.HttpUtility.ParseQueryString(body);
					string answer = Check(form["token"], form["gameuserid"]);
					Console.WriteLine("LoginCheck: " + form["gameuserid"] + " -> " + answer);
					byte[] bytes = Encoding.UTF8.GetBytes(answer);
					ctx.Response.ContentType = "application/json";
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
			}
			catch (Exception) { }   // stopped
		}

		public void Dispose() { m_Http.Close(); }
	}
}
