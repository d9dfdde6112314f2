// Stand-in for the game's server: starts the gate, the connector and the HTTP API on loopback and keeps their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace SlotGameServer
{
	/// <summary>
	/// The server the game talks to: pomelo gate and connector (JSON lines over TCP) and the HTTP API,
	/// all on 127.0.0.1. Every answer is computed from the request and the saved state; the state is
	/// written to DataFolder after each change and read back at the next start.
	/// All state is guarded by Sync.
	/// </summary>
	public partial class SlotServer
	{
		public const string Loopback = "127.0.0.1";
		/// <summary>JSON text as sent: quotes inside strings as \" rather than \u0022.</summary>
		public static readonly JsonSerializerOptions Wire = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public readonly object Sync = new object();
		public SavedState Data { get; private set; }
		public string DataFolder { get; private set; }
		public string DataFile { get { return Path.Combine(DataFolder, "state.json"); } }
		/// <summary>Bundle files of the online machines, one folder per machine number.</summary>
		public string MachinesFolder { get; set; }

		public int GatePort { get; private set; }
		public int ConnectorPort { get; private set; }
		public int HttpPort { get; private set; }

		/// <summary>Value of ?token= the API endpoints accept (SLOTS_API_TOKEN).</summary>
		public string ApiToken { get; set; }
		/// <summary>Sent as user.update_required at login.</summary>
		public bool UpdateRequired { get; set; }
		/// <summary>Added to the real clock; tests move tournament time with it.</summary>
		public TimeSpan ClockOffset { get; set; }
		public DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }

		string state;
		Timer timer;
		bool running;

		/// <summary>dataFolder null: SLOTS_SERVER_DATA, else ~/.local/share/slotgame-server.</summary>
		public SlotServer(string dataFolder = null)
		{
			DataFolder = dataFolder ?? Setting("SLOTS_SERVER_DATA",
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "slotgame-server"));
			ApiToken = Setting("SLOTS_API_TOKEN", "YOUR_API_ACCESS_TOKEN");
			state = Setting("SLOTS_SERVER_STATE", "running").ToLowerInvariant();
			MachinesFolder = Path.Combine(AppContext.BaseDirectory, "Machines");
			Data = SavedState.Load(DataFile);
			foreach (var type in JackpotTypes)
				if (!Data.Jackpots.ContainsKey(type))
					Data.Jackpots[type] = JackpotSeed(type);
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		/// <summary>Port 0 picks a free loopback port; the chosen ports are in GatePort, ConnectorPort, HttpPort.</summary>
		public void Start(int gatePort = 0, int connectorPort = 0, int httpPort = 0)
		{
			running = true;
			gateListener = Listen(gatePort);
			GatePort = ((IPEndPoint)gateListener.LocalEndpoint).Port;
			connectorListener = Listen(connectorPort);
			ConnectorPort = ((IPEndPoint)connectorListener.LocalEndpoint).Port;
			StartHttp(httpPort);
			timer = new Timer(delegate { Tick(); }, null, 1000, 1000);
		}

		public void Stop()
		{
			running = false;
			if (timer != null)
				timer.Dispose();
			if (gateListener != null)
				gateListener.Stop();
			if (connectorListener != null)
				connectorListener.Stop();
			StopHttp();
			foreach (var c in LiveConnections())
				c.Close();
			lock (Sync)
				Save();
		}

		/// <summary>"running", "maintenance" or "down"; served at games/slot.json. Maintenance is pushed to
		/// the players, down also closes their connections; the gate refuses logins unless running.</summary>
		public string State
		{
			get { return state; }
			set
			{
				state = (value ?? "running").ToLowerInvariant();
				if (state == "maintenance")
					PushAll(Routes.ON_SERVER_MAINTENANCE, new JsonObject { ["state"] = state });
				else if (state == "down")
				{
					foreach (var c in LiveConnections())
					{
						c.Push(Routes.ON_SERVER_CLOSED, new JsonObject { ["state"] = state, ["message"] = "Server is down" });
						c.Close();
					}
				}
			}
		}

		void Save()
		{
			Data.Save(DataFile);
		}

		/// <summary>Once a second (tests may call it): tournament starts and ends, and the jackpot amounts when they changed.</summary>
		public void Tick()
		{
			if (!running)
				return;
			try
			{
				lock (Sync)
				{
					TournamentTick();
					JackpotTick();
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("tick: " + e);
			}
		}

		// ---- users ----

		public UserRecord FindUser(string id)
		{
			lock (Sync)
				return Data.Users.FirstOrDefault(u => u.Id == id);
		}

		/// <summary>The user with this login token (the current one or the one before it).</summary>
		public UserRecord FindUserByToken(string token)
		{
			if (string.IsNullOrEmpty(token))
				return null;
			lock (Sync)
				return Data.Users.FirstOrDefault(u => u.LoginToken == token) ??
					Data.Users.FirstOrDefault(u => u.PreviousLoginToken == token);
		}

		public UserRecord FindUserByDevice(string deviceId)
		{
			lock (Sync)
				return Data.Users.FirstOrDefault(u => u.LoginType == "guest" && u.DeviceId == deviceId);
		}

		public UserRecord FindUserByFbId(string fbId)
		{
			lock (Sync)
				return Data.Users.FirstOrDefault(u => u.LoginType == "facebook" && u.FbId == fbId);
		}

		public bool IsOnline(string userId)
		{
			return LiveConnections().Any(c => c.UserId == userId);
		}

		string ImageUrlOf(UserRecord u)
		{
			return u.ImageUrl ?? "http://" + Loopback + ":" + HttpPort + "/images/" + u.Id + ".png";
		}

		int GiftCount(UserRecord u)
		{
			return Data.Gifts.Count(g => g.ToUserId == u.Id && !g.Confirmed);
		}

		static string Text(bool value)
		{
			return value ? "true" : "false";
		}

		/// <summary>The user object of the gate reply, under the names ProfileData reads.</summary>
		JsonObject Profile(UserRecord u)
		{
			JsonNode celebration = null;
			if (u.Celebrations != null || u.Reward != null)
				celebration = new JsonObject { ["celebrations"] = u.Celebrations ?? "", ["reward"] = u.Reward ?? "" }.ToJsonString(Wire);
			var profile = new JsonObject
			{
				["id"] = u.Id,
				["unique_id"] = u.LoginType == "facebook" ? u.FbId : u.DeviceId,
				["login_type"] = u.LoginType,
				["fb_id"] = u.FbId ?? "",
				["login_token"] = u.LoginToken,
				["previous_login_token"] = u.PreviousLoginToken ?? "",
				["first_name"] = u.FirstName,
				["last_name"] = u.LastName,
				["email"] = u.Email,
				["country"] = u.Country,
				["best_position_in_tournament"] = u.BestPosition,
				["num_of_tournament_participated"] = u.TournamentsPlayed,
				["biggest_tournament_win_amount"] = u.BiggestTournamentWin,
				["image_url"] = ImageUrlOf(u),
				["player_since"] = u.PlayerSince,
				["device_changed"] = Text(u.DeviceChanged),
				["is_fb_connected"] = Text(u.LoginType == "facebook"),
				["update_required"] = Text(UpdateRequired),
				["gift_count"] = GiftCount(u),
				["first_fb_sync"] = u.LoginType == "facebook" ? Text(u.FirstFbSync) : null,
				["total_iap_made"] = u.TotalIapMade,
				["current_level"] = u.CurrentLevel,
				["total_coins"] = u.TotalCoins,
				["stars"] = u.Stars,
				["celebration"] = celebration,
				["machine_unlocked"] = u.MachineUnlocked,
				["bet_per_line"] = u.BetPerLine,
				["bet_index"] = u.BetIndex,
				["version"] = u.Version ?? "",
			};
			foreach (var field in u.OtherFields)
				if (!profile.ContainsKey(field.Key))
					profile[field.Key] = field.Value;
			return profile;
		}

		/// <summary>Finds or creates the account of a gate login and starts a new session token for it.</summary>
		UserRecord Login(string loginType, string deviceId, string fbId, string accessToken)
		{
			UserRecord u = loginType == "facebook"
				? Data.Users.FirstOrDefault(x => x.LoginType == "facebook" && x.FbId == fbId)
				: Data.Users.FirstOrDefault(x => x.LoginType == "guest" && x.DeviceId == deviceId);
			if (u == null)
			{
				u = new UserRecord
				{
					Id = (Data.NextUserId++).ToString(),
					LoginType = loginType,
					DeviceId = deviceId,
					FbId = loginType == "facebook" ? fbId : null,
					PlayerSince = Now.ToString("yyyy-MM-dd"),
					FirstFbSync = loginType == "facebook",
				};
				if (loginType == "facebook")
				{
					u.FirstName = fbId;
					AddFirstFriends(u);
				}
				Data.Users.Add(u);
			}
			else
			{
				u.FirstFbSync = false;
				u.DeviceChanged = !string.IsNullOrEmpty(deviceId) && u.DeviceId != deviceId;
				if (!string.IsNullOrEmpty(deviceId))
					u.DeviceId = deviceId;
			}
			if (loginType == "facebook")
				u.FbAccessToken = accessToken;
			u.PreviousLoginToken = u.LoginToken;
			u.LoginToken = Guid.NewGuid().ToString("N");
			u.LastLogin = Now;
			return u;
		}

		// ---- small JSON helpers ----

		/// <summary>A body value as text, whatever JSON type it came as; null when absent.</summary>
		static string Str(JsonObject body, string key)
		{
			if (body == null || !body.TryGetPropertyValue(key, out JsonNode node) || node == null)
				return null;
			if (node is JsonValue v && v.TryGetValue(out string s))
				return s;
			return node.ToJsonString();
		}

		static double Num(string text, double fallback = 0)
		{
			double value;
			return double.TryParse(text, System.Globalization.NumberStyles.Float,
				System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
		}
	}
}
