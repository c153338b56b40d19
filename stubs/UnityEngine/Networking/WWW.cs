// Stands in for the Unity engine: WWW, doing real HTTP. The code's URLs stay as written; the setting GAME_SERVER_URL
// (e.g. http://127.0.0.1:5080) points every host they name at this machine: the scheme, host and port are replaced by it.
// A request's end is made known at the start of the next frame, as Unity changes a request's state between frames.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly string urlValue;
		bool done;
		string errorValue;
		byte[] data = new byte[0];
		Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			urlValue = url;
			Engine.RequestStarted();
			Task.Run(() => Send(url, postData, headers));
		}

		/// <summary>Where a URL of the code goes on this machine: GAME_SERVER_URL in place of its scheme, host and port.</summary>
		public static string Redirect(string url)
		{
			var server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return url;
			return server.TrimEnd('/') + uri.PathAndQuery;
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (requestHeaders != null)
				{
					foreach (var h in requestHeaders)
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (var response = await client.SendAsync(request))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var kv in response.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(",", kv.Value);
					foreach (var kv in response.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(",", kv.Value);
					headers = h;
					if (!response.IsSuccessStatusCode) errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				errorValue = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				Engine.RequestEnded(() => done = true);
			}
		}

		/// <summary>
		/// Version and crc are ignored in this stub and nothing is cached: it is a plain download,
		/// unlike Unity, which keeps bundles in a cache keyed by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public override bool keepWaiting { get { return !done; } }

		public bool isDone { get { return done; } }

		/// <summary>
		/// Only 0 or 1 in this stub, unlike Unity, which reports fractional download progress.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }

		public string url { get { return urlValue; } }

		public string error { get { return done ? errorValue : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }

		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }

		public Dictionary<string, string> responseHeaders { get { return headers; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done) bundle = AssetBundle.LoadFromMemory(data);
				return bundle;
			}
		}

		/// <summary>
		/// This stub always gives a new blank 1x1 texture and ignores the downloaded bytes, unlike
		/// Unity, which decodes the response as an image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(1, 1); } }

		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
