// Stand-in for the game's server: the HTTP side (maintenance status, API under /api/v1/, machine bundles, images) on loopback.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace SlotGameServer
{
	public partial class SlotServer
	{
		HttpListener http;

		void StartHttp(int port)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			http = new HttpListener();
			http.Prefixes.Add("http://" + Loopback + ":" + port + "/");
			http.Start();
			HttpPort = port;
			new Thread(() =>
			{
				while (running)
				{
					HttpListenerContext context;
					try { context = http.GetContext(); }
					catch (Exception) { return; }
					ThreadPool.QueueUserWorkItem(delegate { Respond(context); });
				}
			}) { IsBackground = true, Name = "http" }.Start();
		}

		void StopHttp()
		{
			if (http != null)
			{
				try { http.Stop(); http.Close(); } catch (Exception) { }
			}
		}

		/// <summary>An HTTP answer: status, content type and body.</summary>
		class Answer
		{
			public int Status = 200;
			public string ContentType = "application/json";
			public byte[] Body;

			public static Answer Json(JsonNode node, int status = 200)
			{
				return new Answer { Status = status, Body = Encoding.UTF8.GetBytes(node.ToJsonString(Wire)) };
			}

			public static Answer Error(int status, string message)
			{
				return Json(new JsonObject { ["error"] = message }, status);
			}
		}

		void Respond(HttpListenerContext context)
		{
			Answer answer;
			try
			{
				answer = Route(context.Request);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("http " + context.Request.RawUrl + ": " + e);
				answer = Answer.Error(500, e.Message);
			}
			try
			{
				context.Response.StatusCode = answer.Status;
				context.Response.ContentType = answer.ContentType;
				context.Response.ContentLength64 = answer.Body.Length;
				context.Response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}

		/// <summary>Paths with runs of slashes (the game's "v1//users/...") are read as single slashes.</summary>
		Answer Route(HttpListenerRequest request)
		{
			string path = Regex.Replace(Uri.UnescapeDataString(request.Url.AbsolutePath), "/+", "/").Trim('/');
			string[] parts = path.Split('/');
			string method = request.HttpMethod.ToUpperInvariant();

			if (parts[0] == "images")
				return new Answer { ContentType = "image/png", Body = BlankPng };
			if (path == "api/v1/games/slot.json")
				return Answer.Json(new JsonObject { ["state"] = state });
			if (parts.Length < 3 || parts[0] != "api" || parts[1] != "v1")
				return Answer.Error(404, "Not found");
			if (request.QueryString["token"] != ApiToken)
				return Answer.Error(401, "Invalid token");

			NameValueCollection form = ReadForm(request);
			string[] rest = parts.Skip(2).ToArray();
			lock (Sync)
			{
				Answer social = SocialRoute(method, rest, request.QueryString, form);
				if (social != null)
					return social;
				if (rest.Length == 3 && rest[0] == "users" && rest[2] == "winner_jackpot.json")
					return JackpotWinners(rest[1], form["type"] ?? request.QueryString["type"]);
				if (rest.Length == 3 && rest[0] == "users" && rest[2] == "get_reward.json")
					return Rewards(rest[1]);
				if (rest.Length == 2 && rest[0] == "tournament_users" && rest[1].EndsWith(".json") && (method == "PUT" || method == "POST"))
					return TakeReward(rest[1].Substring(0, rest[1].Length - 5), form["tournament_user[status]"]);
				if (rest.Length == 1 && rest[0] == "fetch_country.json")
					return Answer.Json(new JsonObject { ["country_name"] = Country(request) });
				if (rest.Length == 3 && rest[0] == "machines" && rest[2] == "assets")
					return Assets(rest[1], request);
				if (rest.Length == 4 && rest[0] == "machines" && rest[2] == "files")
					return BundleFile(rest[1], rest[3]);
			}
			return Answer.Error(404, "Not found");
		}

		/// <summary>Form fields of the urlencoded body (as WWWForm sends them).</summary>
		static NameValueCollection ReadForm(HttpListenerRequest request)
		{
			var form = new NameValueCollection();
			if (!request.HasEntityBody)
				return form;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
			return form;
		}

		Answer JackpotWinners(string token, string type)
		{
			UserRecord u = FindUserByToken(token);
			if (u == null)
				return Answer.Error(404, "User not found");
			var list = new JsonArray();
			foreach (JackpotWin w in Data.JackpotWins.Where(w => string.IsNullOrEmpty(type) || w.Type == type).OrderByDescending(w => w.At))
				list.Add(JackpotWinJson(w));
			return Answer.Json(list);
		}

		/// <summary>The user's tournament results not yet taken.</summary>
		Answer Rewards(string token)
		{
			UserRecord u = FindUserByToken(token);
			if (u == null)
				return Answer.Error(404, "User not found");
			var list = new JsonArray();
			foreach (RewardRecord r in Data.Rewards.Where(r => r.UserId == u.Id && !r.Taken))
				list.Add(RewardJson(r));
			return Answer.Json(list);
		}

		/// <summary>PUT tournament_users/{id}.json with tournament_user[status]=true: marks the reward taken (again
		/// too: the game sends it for a result without prize when shown and again on its OK).</summary>
		Answer TakeReward(string id, string status)
		{
			RewardRecord r = Data.Rewards.FirstOrDefault(x => x.Id == id);
			bool success = r != null && string.Equals(status, "true", StringComparison.OrdinalIgnoreCase);
			if (success)
			{
				r.Taken = true;
				Save();
			}
			return Answer.Json(new JsonObject { ["success"] = success });
		}

		/// <summary>The country of the request's Accept-Language region, else of this machine's region.</summary>
		static string Country(HttpListenerRequest request)
		{
			foreach (string language in request.UserLanguages ?? new string[0])
			{
				try
				{
					var culture = CultureInfo.GetCultureInfo(language.Split(';')[0].Trim());
					if (!culture.IsNeutralCulture && culture.Name.Length > 0)
						return new RegionInfo(culture.Name).EnglishName;
				}
				catch (Exception) { }
			}
			try
			{
				RegionInfo region = RegionInfo.CurrentRegion;
				if (region.TwoLetterISORegionName != "IV")
					return region.EnglishName;
			}
			catch (Exception) { }
			return "Unknown";
		}

		// ---- machine bundles ----

		static readonly string[] BundleTypes = { "MATH_MODEL_ASSET", "GRAPHIC_ASSET", "MINI_GAME_ASSET" };

		string MachineFolder(string machine)
		{
			int n;
			return int.TryParse(machine, out n) && n > 0 ? Path.Combine(MachinesFolder, n.ToString()) : null;
		}

		/// <summary>
		/// The bundle files in Machines/&lt;n&gt;/, each typed by its name as the game names its bundles
		/// (Graphics1_v1, m1_v1, Mini1_v1: graphic, math, mini game) with the number after "_v" as version.
		/// </summary>
		Answer Assets(string machine, HttpListenerRequest request)
		{
			string folder = MachineFolder(machine);
			var list = new JsonArray();
			if (folder == null || !Directory.Exists(folder))
				return Answer.Json(list);
			string host = request.Headers["Host"] ?? (Loopback + ":" + HttpPort);
			foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
			{
				string name = Path.GetFileName(file);
				string bundleType = BundleTypeOf(name);
				if (!BundleTypes.Contains(bundleType))
					continue;
				Match v = Regex.Match(Path.GetFileNameWithoutExtension(name), "_v(\\d+)$");
				var info = new FileInfo(file);
				list.Add(new JsonObject
				{
					["bundle_type"] = bundleType,
					["version"] = v.Success ? v.Groups[1].Value : "1",
					["file_file_size"] = info.Length,
					["file_updated_at"] = info.LastWriteTimeUtc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
					["url"] = "http://" + host + "/api/v1/machines/" + machine + "/files/" + Uri.EscapeDataString(name),
				});
			}
			return Answer.Json(list);
		}

		static string BundleTypeOf(string name)
		{
			string lower = name.ToLowerInvariant();
			if (lower.StartsWith("graphic"))
				return "GRAPHIC_ASSET";
			if (lower.StartsWith("mini"))
				return "MINI_GAME_ASSET";
			if (lower.StartsWith("m"))
				return "MATH_MODEL_ASSET";
			return null;
		}

		Answer BundleFile(string machine, string name)
		{
			string folder = MachineFolder(machine);
			if (folder == null || name.Contains("..") || name.Contains('/') || !File.Exists(Path.Combine(folder, name)))
				return Answer.Error(404, "Not found");
			return new Answer { ContentType = "application/octet-stream", Body = File.ReadAllBytes(Path.Combine(folder, name)) };
		}

		/// <summary>A blank picture for every image_url: a transparent 1x1 PNG.</summary>
		static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");
	}
}
