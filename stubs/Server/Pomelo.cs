// Stand-in for the game's server: the pomelo gate and connector, JSON lines over TCP on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace SlotGameServer
{
	/// <summary>Routes and push names as the game's client names them.</summary>
	public static class Routes
	{
		public const string RE_CONNECT = "gate.gateHandler.getConnector";
		public const string RE_ENTER = "connector.entryHandler.enter";
		public const string RE_JOIN_MACHINE = "connector.entryHandler.joinMachine";
		public const string RE_LEVEL_UPDATED = "connector.entryHandler.levelUpdated";
		public const string RE_STAND_UP = "connector.entryHandler.standUp";
		public const string RE_SPIN_STATUS = "slot.slotHandler.spinStatus";
		public const string RE_UPDATE_PROFILE = "slot.slotHandler.updateProfile";
		public const string RE_MYFRIEND = "slot.slotHandler.myFriends";
		public const string ON_MULTIPLE_LOGIN = "multipleLogin";
		public const string ON_LB_UPDATE = "customLeaderBoard";
		public const string ON_GAME_OVER = "gameOver";
		public const string ON_BROADCAST_RE = "generalProgress";
		public const string ON_GAME_STARTED = "gameStarted";
		public const string ON_JACKPOT = "jackpot";
		public const string ON_JACKPOT_WINNER = "jackpotWinner";
		public const string ON_SERVER_MAINTENANCE = "serverMaintenace";
		public const string ON_SERVER_CLOSED = "kickPlayer";
		public const string ON_CALCULATION_TIME = "calculationTime";
	}

	/// <summary>One client socket on the gate or the connector.</summary>
	public class PomeloConnection
	{
		readonly TcpClient client;
		readonly StreamWriter writer;
		readonly object writeLock = new object();

		public readonly int Id;
		public readonly bool OnGate;
		/// <summary>The entered user (connector.entryHandler.enter), null before.</summary>
		public string UserId;
		/// <summary>Machine of the last joinMachine/levelUpdated, 0 after standUp.</summary>
		public int Machine;
		/// <summary>Tournament cycle whose start this connection has been told of.</summary>
		public long StartedCycle = -1;
		public bool Closed { get; private set; }

		public PomeloConnection(TcpClient client, int id, bool onGate)
		{
			this.client = client;
			client.SendTimeout = 5000;    // a client that stops reading is dropped rather than holding the server
			Id = id;
			OnGate = onGate;
			writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n" };
		}

		public void Send(JsonObject message)
		{
			lock (writeLock)
			{
				if (Closed)
					return;
				try
				{
					writer.WriteLine(message.ToJsonString(SlotServer.Wire));
					writer.Flush();
				}
				catch (Exception)
				{
					Close();
				}
			}
		}

		public void Push(string route, JsonObject body)
		{
			Send(new JsonObject { ["route"] = route, ["body"] = body });
		}

		public void Close()
		{
			Closed = true;
			try { client.Close(); } catch (Exception) { }
		}
	}

	public partial class SlotServer
	{
		TcpListener gateListener;
		TcpListener connectorListener;
		readonly List<PomeloConnection> connections = new List<PomeloConnection>();
		int nextConnectionId = 1;

		/// <summary>Open connections (both ports).</summary>
		public List<PomeloConnection> LiveConnections()
		{
			lock (connections)
				return connections.Where(c => !c.Closed).ToList();
		}

		TcpListener Listen(int port)
		{
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			bool onGate = gateListener == null;
			new Thread(() => AcceptLoop(listener, onGate)) { IsBackground = true, Name = onGate ? "gate" : "connector" }.Start();
			return listener;
		}

		void AcceptLoop(TcpListener listener, bool onGate)
		{
			while (running)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				client.NoDelay = true;
				PomeloConnection c;
				lock (connections)
				{
					c = new PomeloConnection(client, nextConnectionId++, onGate);
					connections.Add(c);
				}
				new Thread(() => Serve(client, c)) { IsBackground = true }.Start();
			}
		}

		/// <summary>Reads one JSON object a line: request {id,route,body} (id 0: notify, no reply).</summary>
		void Serve(TcpClient client, PomeloConnection c)
		{
			try
			{
				var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length == 0)
						continue;
					JsonObject message;
					try { message = JsonNode.Parse(line) as JsonObject; }
					catch (Exception) { message = null; }
					if (message == null)
						continue;
					long id = (long)Num(Str(message, "id"));
					string route = Str(message, "route") ?? "";
					JsonObject reply;
					try
					{
						reply = Handle(c, route, message["body"] as JsonObject ?? new JsonObject());
					}
					catch (Exception e)
					{
						Console.Error.WriteLine(route + ": " + e);
						reply = new JsonObject { ["code"] = 500, ["message"] = e.Message, ["success"] = false };
					}
					reply["route"] = route;
					if (id != 0)
						c.Send(new JsonObject { ["id"] = id, ["body"] = reply });
				}
			}
			catch (Exception) { }
			finally
			{
				c.Close();
				lock (connections)
					connections.Remove(c);
			}
		}

		JsonObject Handle(PomeloConnection c, string route, JsonObject body)
		{
			lock (Sync)
			{
				switch (route)
				{
					case Routes.RE_CONNECT:
						return GetConnector(body);
					case Routes.RE_ENTER:
						return Enter(c, body);
				}
				if (c.UserId == null)
					return new JsonObject { ["code"] = 500, ["message"] = "Not logged in", ["success"] = false, ["tournamentStart"] = false };
				UserRecord u = Data.Users.First(x => x.Id == c.UserId);
				switch (route)
				{
					case Routes.RE_STAND_UP:
						c.Machine = 0;
						jackpotChanged = true;
						return new JsonObject { ["code"] = 200, ["success"] = true };
					case Routes.RE_JOIN_MACHINE:
					case Routes.RE_LEVEL_UPDATED:
						jackpotChanged = true;
						return JoinMachine(c, u, MachineNumber(Str(body, "machineNumber")));
					case Routes.RE_SPIN_STATUS:
						return SpinStatus(c, u, body);
					case Routes.RE_UPDATE_PROFILE:
						return UpdateProfile(u, body);
					case Routes.RE_MYFRIEND:
						return new JsonObject { ["code"] = 200, ["success"] = true, ["friends"] = FriendList(u) };
				}
				return new JsonObject { ["code"] = 500, ["message"] = "Unknown route " + route, ["success"] = false };
			}
		}

		/// <summary>Gate: finds or creates the user (guest by device_id, facebook by fb_id) and names the connector.</summary>
		JsonObject GetConnector(JsonObject body)
		{
			if (state != "running")
				return new JsonObject { ["code"] = 500, ["message"] = "Server state: " + state };
			string loginType = Str(body, "login_type") == "facebook" ? "facebook" : "guest";
			string deviceId = Str(body, "device_id") ?? "";
			string fbId = Str(body, "fb_id") ?? "";
			if (loginType == "facebook" ? fbId.Length == 0 : deviceId.Length == 0)
				return new JsonObject { ["code"] = 500, ["message"] = loginType == "facebook" ? "fb_id missing" : "device_id missing" };
			UserRecord u = Login(loginType, deviceId, fbId, Str(body, "access_token"));
			// A login from another device takes the account over: its open session is told and closed.
			if (u.DeviceChanged)
				foreach (var other in LiveConnections().Where(x => x.UserId == u.Id))
				{
					other.Push(Routes.ON_MULTIPLE_LOGIN, new JsonObject { ["id"] = u.Id, ["message"] = "Logged in on another device" });
					other.Close();
				}
			Save();
			return new JsonObject
			{
				["code"] = 200,
				["loginSuccess"] = "True",
				["host"] = Loopback,
				["port"] = ConnectorPort,
				["user"] = Profile(u),
			};
		}

		/// <summary>Connector: binds the connection to the user unless another live connection has it.</summary>
		JsonObject Enter(PomeloConnection c, JsonObject body)
		{
			string id = Str(body, "id");
			UserRecord u = Data.Users.FirstOrDefault(x => x.Id == id);
			if (u == null || u.LoginToken != Str(body, "login_token"))
				return new JsonObject { ["code"] = 500, ["message"] = "Invalid login token" };
			PomeloConnection other = LiveConnections().FirstOrDefault(x => x != c && x.UserId == u.Id);
			if (other != null)
				return new JsonObject { ["code"] = 500, ["message"] = "User is already logged in" };
			c.UserId = u.Id;
			jackpotChanged = true;
			return new JsonObject { ["code"] = 200, ["message"] = "Welcome " + u.FullName, ["user"] = Profile(u), ["jackpots"] = JackpotAmounts() };
		}

		/// <summary>
		/// The game's write names mapped to the names it reads back (currentLevel -> current_level, ...);
		/// celebrations and reward are read back inside celebration. Other keys are kept as sent.
		/// </summary>
		JsonObject UpdateProfile(UserRecord u, JsonObject body)
		{
			foreach (var field in body)
			{
				string value = Str(body, field.Key);
				switch (field.Key)
				{
					case "route":
						break;
					case "currentLevel": u.CurrentLevel = (int)Num(value, u.CurrentLevel); break;
					case "totalCoins": u.TotalCoins = Num(value, u.TotalCoins); break;
					case "stars": u.Stars = Num(value, u.Stars); break;
					case "celebrations": u.Celebrations = value; break;
					case "reward": u.Reward = value; break;
					case "machineUnlocked": u.MachineUnlocked = (int)Num(value, u.MachineUnlocked); break;
					case "version": u.Version = value; break;
					case "betIndex": u.BetIndex = (int)Num(value, u.BetIndex); break;
					case "betPerLine": u.BetPerLine = Num(value, u.BetPerLine); break;
					case "country": u.Country = value ?? ""; break;
					case "total_iap_made": u.TotalIapMade = (long)Num(value, u.TotalIapMade); break;
					default: u.OtherFields[field.Key] = value; break;
				}
			}
			Save();
			return new JsonObject { ["code"] = 200, ["success"] = true, ["user"] = Profile(u) };
		}

		void PushAll(string route, JsonObject body)
		{
			foreach (var c in LiveConnections())
				if (c.UserId != null)
					c.Push(route, (JsonObject)body.DeepClone());
		}
	}
}
