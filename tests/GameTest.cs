using System;
using System.IO;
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
	}

	/// <summary>Loads scene 0, as `dotnet run --project host` does.</summary>
	protected void Start()
	{
		GameHost.Start(Server);
	}

	/// <summary>Runs frames until the scene of that name is loaded.</summary>
	protected void WaitForScene(string name)
	{
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == name, 10f), "scene " + name + " not loaded");
	}

	public void Dispose()
	{
		GameHost.Stop();
		Game.SlotGame.Server.API.Disconnect(true);
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
