using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.SlotGame.Server;
using Model.Machine;
using SlotGameServer;
using SlotHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, against a server stand-in of its own, with the game's and the server's saved data
/// in a new temporary folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Folder = Path.Combine(Path.GetTempPath(), "slotgame-test-" + Guid.NewGuid().ToString("N"));
	protected readonly SlotServer Server;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("SLOTS_DATA_PATH", Path.Combine(Folder, "game"));
		Server = new SlotServer(Path.Combine(Folder, "server"));
		Server.Start();
		// One minute into a running tournament, so that no test meets a tournament's end by the time of day.
		ToCycle(Server.TournamentBreak + TimeSpan.FromMinutes(1));
		// The game's statics as a new process has them: a new player logs in as a guest, no events are subscribed, no
		// machine is open or downloading, the settings are the defaults and the data folder is this test's.
		EngineHost.Reset();
		PlayerLocalData.LoginTypeProp = LoginType.GUEST;
		foreach (var setting in new[] { ("music", true), ("sfx", true), ("fastSpin", false) })
			typeof(PlayerLocalData).GetField(setting.Item1, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, setting.Item2);
		foreach (FieldInfo field in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (typeof(Delegate).IsAssignableFrom(field.FieldType))
				field.SetValue(null, null);
		GameController.ControllerInstance = null;
		GameController.downloaders.Clear();
		SlotNetwork.FilePath.versioncontrolpath = SlotNetwork.FilePath.persistentpath = Application.persistentDataPath + "/";
	}

	/// <summary>Moves the server's clock to that point of its tournament cycle (a break, then the tournament).</summary>
	protected void ToCycle(TimeSpan into)
	{
		long period = (Server.TournamentBreak + Server.TournamentLength).Ticks;
		long now = (Server.Now - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks % period;
		Server.ClockOffset += TimeSpan.FromTicks(into.Ticks - now);
	}

	/// <summary>Loads scene 0, as `dotnet run --project host` does.</summary>
	protected void Start()
	{
		GameHost.Start(Server);
	}

	/// <summary>Quits and starts again with the same saved data, as a new run of the program would.</summary>
	protected void Restart()
	{
		Quit();
		Start();
	}

	void Quit()
	{
		GameHost.Stop();
		Game.SlotGame.Server.API.Disconnect(true);
		FB.Logout();
	}

	/// <summary>Hands the XP symbol step of the open machine's payout the draw given, in place of the one the game seeds
	/// from the clock, until the machine's math is set up again: the lowest values land one XP symbol, the highest none.</summary>
	protected static void DrawXp(System.Random draw)
	{
		object payout = typeof(SlotMachine).GetField("payoutCalculator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameController.ControllerInstance.currentMachine);
		var steps = (List<IExtraSymbolCalculator>)typeof(PayoutCalculation).GetField("ExtraSymbolList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(payout);
		int xp = steps.FindIndex(step => step is XpSymbolCalculator || step is Drawn);
		steps[xp] = new Drawn { Step = steps[xp] is Drawn drawn ? drawn.Step : steps[xp], Draw = draw };
	}

	class Drawn : IExtraSymbolCalculator
	{
		public IExtraSymbolCalculator Step;
		public System.Random Draw;

		public void Calculate(ref int[] matchedSymbols, System.Random generator) { Step.Calculate(ref matchedSymbols, Draw); }
	}

	/// <summary>A draw that always gives its lowest value.</summary>
	protected class Lowest : System.Random
	{
		public override int Next(int min, int max) { return min; }
	}

	/// <summary>A draw that always gives its highest value.</summary>
	protected class Highest : System.Random
	{
		public override int Next(int min, int max) { return max - 1; }
	}

	/// <summary>Waits for the active object of that name, then taps it as the host's `click` does.</summary>
	protected static void Click(string name)
	{
		WaitFor(() => GameObject.Find(name) != null, name + " not shown on:\n" + GameHost.Show());
		Assert.True(GameHost.Click(name), name + " not clickable");
	}

	/// <summary>Runs frames until the condition holds.</summary>
	protected static void WaitFor(Func<bool> done, string what, float seconds = 10f)
	{
		Assert.True(EngineHost.RunUntil(done, seconds), what);
	}

	/// <summary>Runs frames until the scene of that name is loaded.</summary>
	protected void WaitForScene(string name, float seconds = 10f)
	{
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == name, seconds), "scene " + name + " not loaded");
	}

	public void Dispose()
	{
		Quit();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Server.Stop();
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
