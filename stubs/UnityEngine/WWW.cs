// Stand-in for Unity's WWW: real HTTP(S) GET/POST on a background task, or a file:// read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_Client = new HttpClient();
		static int s_Pending;

		// Requests still on their way (the host's test clock waits for them).
		public static int Pending { get { return s_Pending; } }

		byte[] m_Bytes = new byte[0];
		string m_Error;
		volatile bool m_Done;

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return new StreamReader(new MemoryStream(m_Bytes), true).ReadToEnd(); } }
		// Null on success, else the HTTP status line or the failure.
		public string error { get { return m_Error; } }
		// Downloads are not asset bundles here: a blank bundle once loaded.
		public AssetBundle assetBundle { get { return m_Done && m_Error == null ? new AssetBundle() : null; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			System.Threading.Interlocked.Increment(ref s_Pending);
			Task.Run(() => Fetch(postData, headers));
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string file = new Uri(url).LocalPath;
					if (File.Exists(file)) m_Bytes = File.ReadAllBytes(file);
					else m_Error = "Couldn't open file " + file;
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage res = await s_Client.SendAsync(req))
				{
					m_Bytes = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { m_Error = e.Message; }
			finally { m_Done = true; System.Threading.Interlocked.Decrement(ref s_Pending); }
		}
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }
	}
}
