// Stand-in for the Unity engine (headless): WWW and WWWForm (file:// from disk, http:// through HttpClient)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public byte[] data => Encoding.UTF8.GetBytes(new FormUrlEncodedContent(m_Fields).ReadAsStringAsync().Result);
	}

	// the load finishes no earlier than the frame after it was made
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly int m_Frame;
		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		AssetBundle m_Bundle;
		Texture2D m_Texture;

		public string url { get; }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			m_Frame = Time.frameCount;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(url);
				m_Task = Task.CompletedTask;
			}
			else m_Task = Task.Run(() => Request(form));
		}

		void ReadFile(string u)
		{
			string path = u.Substring(7);
			int q = path.IndexOf('?');
			if (q >= 0) path = path.Substring(0, q);
			path = Uri.UnescapeDataString(path);
			if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Error = "Couldn't open file " + path + " (" + e.GetType().Name + ")"; }
		}

		async Task Request(WWWForm form)
		{
			try
			{
				using var resp = form == null ? await s_Http.GetAsync(url) : await s_Http.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
				var body = await resp.Content.ReadAsByteArrayAsync();
				if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				else m_Bytes = body;
			}
			catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
		}

		// a request answers on the next frame: that frame waits for it (10 s at most), so runs repeat
		public bool isDone => Time.frameCount > m_Frame && (m_Task.IsCompleted || ((IAsyncResult)m_Task).AsyncWaitHandle.WaitOne(10000));
		/// <summary>
		/// This is only 0 or 1, unlike Unity, which reports partial progress while a download runs.
		/// </summary>
		public float progress => isDone ? 1 : 0;
		public string error => isDone ? m_Error : null;
		public byte[] bytes => isDone && m_Error == null ? m_Bytes : new byte[0];
		public int bytesDownloaded => bytes.Length;
		public string text => isDone && m_Error == null ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : "";
		/// <summary>
		/// This is always a blank 2x2 texture whatever was downloaded, while Unity decodes
		/// downloaded PNG or JPG bytes.
		/// </summary>
		public Texture2D texture => m_Texture ??= new Texture2D(2, 2);

		// a bundle's content is art here: its main asset is a blank object named after the file
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || m_Error != null) return null;
				if (m_Bundle == null)
				{
					string file = url;
					int q = file.IndexOf('?');
					if (q >= 0) file = file.Substring(0, q);
					string n = Path.GetFileNameWithoutExtension(file);
					m_Bundle = new AssetBundle { name = n };
					m_Bundle.mainAsset = new Object { name = n };
					m_Bundle.m_Assets[n] = m_Bundle.mainAsset;
				}
				return m_Bundle;
			}
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
		public void Dispose() { }
	}
}
