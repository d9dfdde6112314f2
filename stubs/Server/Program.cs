// Stand-in for the game's server: the console start (ports from arguments or settings), runs until stopped.
// Typed on its input, `jackpot Min|Major USER` makes USER (an id, Facebook id or name) win that jackpot now.
using System;
using System.Linq;
using System.Threading;

namespace SlotGameServer
{
	public static class Program
	{
		/// <summary>
		/// Usage: SlotServer [gatePort [connectorPort [httpPort]]]; without arguments SLOTS_GATE_PORT (default
		/// 3014), SLOTS_CONNECTOR_PORT and SLOTS_HTTP_PORT (0: any free port). State in SLOTS_SERVER_DATA.
		/// </summary>
		public static int Main(string[] args)
		{
			int gatePort = Port(args, 0, "SLOTS_GATE_PORT", 3014);
			int connectorPort = Port(args, 1, "SLOTS_CONNECTOR_PORT", 0);
			int httpPort = Port(args, 2, "SLOTS_HTTP_PORT", 0);
			var server = new SlotServer();
			server.Start(gatePort, connectorPort, httpPort);
			Console.WriteLine("gate " + SlotServer.Loopback + ":" + server.GatePort + " connector " + server.ConnectorPort +
				" http " + server.HttpPort + " state " + server.State + " data " + server.DataFolder);
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += delegate { stop.Set(); };
			new Thread(() => ReadCommands(server)) { IsBackground = true }.Start();
			stop.WaitOne();
			server.Stop();
			return 0;
		}

		static void ReadCommands(SlotServer server)
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length < 3 || words[0] != "jackpot" || !SlotServer.JackpotTypes.Contains(words[1]))
				{
					Console.WriteLine("usage: jackpot Min|Major USER");
					continue;
				}
				UserRecord user;
				lock (server.Sync)
					user = server.Data.Users.FirstOrDefault(u => u.Id == words[2] || u.FbId == words[2] || u.FullName == words[2]);
				if (user == null)
				{
					Console.WriteLine("no user " + words[2]);
					continue;
				}
				JackpotWin win = server.WinJackpot(words[1], user.Id);
				Console.WriteLine(win.WinnerName + " won the " + win.Type + " jackpot: " + win.Amount);
			}
		}

		static int Port(string[] args, int index, string setting, int fallback)
		{
			string text = args.Length > index ? args[index] : Environment.GetEnvironmentVariable(setting);
			int port;
			return int.TryParse(text, out port) ? port : fallback;
		}
	}
}
