// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient, started in the constructor on a background
// task. Env MOTORBIKE_SERVER (e.g. http://127.0.0.1:8765) replaces the scheme, host and port of every http(s) URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public sealed class WWW
	{
		/// <summary>
		/// Requests here fail after 30 seconds with "Request timed out"; Unity's WWW has no timeout
		/// setting.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool done;
		byte[] body = new byte[0];
		string err;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(() => Fetch(Redirect(url), postData, headers));
		}

		public bool isDone { get { return done; } }
		// A coroutine that yields this waits for the answer within its frame, so that runs are repeatable.
		internal bool WaitDone() { SpinWait.SpinUntil(() => done, 35000); return done; }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public string data { get { return text; } }

		static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("MOTORBIKE_SERVER");
			if (string.IsNullOrEmpty(server) || url == null) return url;
			if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return url;
			int start = url.IndexOf("://", StringComparison.Ordinal) + 3;
			int slash = url.IndexOfAny(new[] { '/', '?' }, start);
			string rest = slash < 0 ? "/" : url.Substring(slash);
			if (rest.StartsWith("?")) rest = "/" + rest;
			return server.TrimEnd('/') + rest;
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					body = File.ReadAllBytes(new Uri(url).LocalPath);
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
				using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false))
				{
					body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				body = new byte[0];
				err = e is TaskCanceledException ? "Request timed out" : (e.InnerException ?? e).Message;
				if (string.IsNullOrEmpty(err)) err = "Couldn't connect to server";
			}
			finally { done = true; }
		}
	}
}
