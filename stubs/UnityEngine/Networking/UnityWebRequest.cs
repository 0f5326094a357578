// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP through one shared HttpClient,
// the request runs on a Task and the returned operation is done when the response has arrived.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string text { get { return m_Data == null ? "" : Encoding.UTF8.GetString(m_Data); } }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Dictionary<string, string> m_ResponseHeaders;
		HttpContent m_Body;
		volatile bool m_Done;
		readonly string m_Url, m_Method;
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();
		long m_ResponseCode;
		public bool isDone { get { return m_Done; } }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return m_ResponseCode >= 400; } }
		/// <summary>
		/// Progress is 0 until the whole response is in, then jumps to 1; Unity reports a fraction
		/// as the bytes arrive.
		/// </summary>
		public float downloadProgress { get { return m_Done ? 1f : 0f; } }

		UnityWebRequest(string url, string method) { m_Url = url; m_Method = method; }
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			return new UnityWebRequest(uri, "POST") { m_Body = new FormUrlEncodedContent(formFields) };
		}

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
		public string GetResponseHeader(string name)
		{
			return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name.ToLowerInvariant(), out var v) ? v : null;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation();
			Task.Run(Send);
			Engine.WhenDone(() => m_Done, op.Complete);
			return op;
		}

		async Task Send()
		{
			try
			{
				var req = new HttpRequestMessage(new HttpMethod(m_Method), m_Url) { Content = m_Body };
				foreach (var h in m_Headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var res = await s_Client.SendAsync(req))
				{
					var hs = new Dictionary<string, string>();
					foreach (var h in res.Headers) hs[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
					foreach (var h in res.Content.Headers) hs[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
					m_ResponseHeaders = hs;
					downloadHandler.m_Data = await res.Content.ReadAsByteArrayAsync();
					m_ResponseCode = (long)res.StatusCode;
				}
			}
			catch (Exception)
			{
				isNetworkError = true;
			}
			m_Done = true;
		}

		public void Dispose() { m_Body?.Dispose(); }
	}
}
