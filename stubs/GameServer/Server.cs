// Stands in for the game's server and its asset server: a plain HTTP server on 127.0.0.1. It holds no game rules.
// An API path (/api_qap/<script>.php) is answered with Data/api/<script>.json, the client's envelope (api_res code 1)
// with the data in the shape of the response class the client parses; where a script's answer changes as a session goes
// on (the present box after receiving), its n-th call is answered with Data/api/<script>.<n>.json when there is one, and
// the first call after another script's call with Data/api/<script>.after.<other>.json when there is one (the home after
// a dispatch), a recorded session rather than rules; the purchase paths answer unpaid and the licence-key path refuses, as their files
// say; during a maintenance every API answers Data/api/maintenance.json. An asset-bundle path (/assetbundles/...) is
// answered with a stand-in
// bundle: the bytes "UnityFS" followed by Data/assets/<bundle>.txt (the CRC list, the resource ID list, the bundle
// list of the manifest), or by nothing (a blank bundle).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		const string ApiRoot = "/api_qap/";
		const string AssetRoot = "/assetbundles/";
		static readonly string DataRoot = Path.Combine(AppContext.BaseDirectory, "GameServerData");
		readonly HttpListener listener;
		readonly System.Collections.Generic.Dictionary<string, int> calls = new System.Collections.Generic.Dictionary<string, int>();
		readonly System.Collections.Generic.Dictionary<string, string> afterAnswers = new System.Collections.Generic.Dictionary<string, string>();

		/// <summary>The base URL to point the client's hosts at (the setting GAME_SERVER_URL).</summary>
		public string Url { get; }

		/// <summary>While set, every API answers the maintenance (Data/api/maintenance.json: code 3).</summary>
		public bool Maintenance { get; set; }

		public Server()
		{
			// a free port, asked again where another program takes it before the listener starts
			while (true)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Url = "http://127.0.0.1:" + port;
				listener = new HttpListener();
				listener.Prefixes.Add(Url + "/");
				try
				{
					listener.Start();
					break;
				}
				catch (HttpListenerException)
				{
					listener.Close();
				}
			}
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] body = null;
			if (path.StartsWith(ApiRoot))
			{
				string script = Uri.UnescapeDataString(path.Substring(ApiRoot.Length)).Trim();
				if (script.EndsWith(".php")) script = script.Substring(0, script.Length - 4);
				int call;
				lock (calls) calls[script] = call = (calls.TryGetValue(script, out call) ? call : 0) + 1;
				string file = Path.Combine(DataRoot, "api", script + "." + call + ".json");
				string after;
				lock (afterAnswers)
				{
					if (afterAnswers.TryGetValue(script, out after)) afterAnswers.Remove(script);
					// the answers recorded for the first call of a script after this one (a script of the api folder itself)
					var recordedAfter = script.IndexOf('/') < 0 ? Directory.GetFiles(Path.Combine(DataRoot, "api"), "*.after." + script + ".json") : new string[0];
					foreach (var recorded in recordedAfter)
					{
						string name = Path.GetFileName(recorded);
						afterAnswers[name.Substring(0, name.IndexOf(".after."))] = recorded;
					}
				}
				if (after != null) file = after;
				if (Maintenance) file = Path.Combine(DataRoot, "api", "maintenance.json");
				else if (!File.Exists(file)) file = Path.Combine(DataRoot, "api", script + ".json");
				if (File.Exists(file)) body = File.ReadAllBytes(file);
				context.Response.ContentType = "application/json; charset=utf-8";
			}
			else if (path.StartsWith(AssetRoot))
			{
				string bundle = path.Substring(AssetRoot.Length).Trim('/').ToLowerInvariant();
				string file = Path.Combine(DataRoot, "assets", (bundle.Length == 0 ? "manifest" : bundle) + ".txt");
				byte[] text = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
				body = new byte[7 + text.Length];
				Encoding.ASCII.GetBytes("UnityFS").CopyTo(body, 0);
				text.CopyTo(body, 7);
			}
			if (body == null)
			{
				context.Response.StatusCode = 404;
				return;
			}
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
