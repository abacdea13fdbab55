// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP request (GET, or POST of a WWWForm) run in the background
// through one HttpClient; isDone is polled. file:// URLs read the file. WWWForm builds the url-encoded body.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] data = new byte[0];
		string err;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }

		WWW(string url, byte[] post)
		{
			this.url = url;
			task = Task.Run(() => Fetch(post));
		}

		async Task Fetch(byte[] post)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpResponseMessage r;
				if (post == null) r = await http.GetAsync(url, cancel.Token);
				else
				{
					var body = new ByteArrayContent(post);
					body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					r = await http.PostAsync(url, body, cancel.Token);
				}
				data = await r.Content.ReadAsByteArrayAsync(cancel.Token);
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
		}

		public string url { get; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(data) : ""; } }

		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		/// <summary>
		/// The version is ignored and nothing is cached, so each call starts a new download, unlike
		/// Unity, which keeps a versioned cache of downloaded asset bundles.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}

	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}
}
