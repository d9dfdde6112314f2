/*
 * Drives the whole game through the GameTest helpers (Start, Click, WaitFor, Restart, EngineHost)
 * against an in-process Server whose clock a test moves forward with ClockOffset and Tick.
 * Tournament tests place the clock relative to the tournament break with ToCycle, open Roman with
 * reels rigged so spins never win, earn points by spinning, then end the tournament and check the
 * result popup and the coin payout. Jackpot tests change Server.Data or call WinJackpot and wait
 * for the labels and popups. Every change to Server.Data is made inside a lock on Server.Sync.
 */
using System;
using System.Linq;
using Game.SlotGame.Server;
using SlotGameServer;
using UnityEngine;
using Xunit;

/// <summary>The tournament of the machine being played, its result popup, and the jackpots, against the server's clock.</summary>
public class TournamentTests : GameTest
{
	void Lobby()
	{
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
	}

	/// <summary>Opens Roman (tutorial seen) from the lobby with reels that never win: aces and kings in turn, no scatter or
	/// bonus.</summary>
	void Roman()
	{
		// Marks the tutorial as seen so the machine opens straight into play.
		PlayerPrefs.SetInt("Tutorial", 1);
		Lobby();
		Click("Roman");
		// Waits up to 20 seconds for the GamePlay scene with its loading screen gone and the reels
		// idle.
		WaitFor(() => Application.loadedLevelName == "GamePlay" && !GameController.isShowingLoadingScreen && GameController.ControllerInstance.spinStates == SpinStatesTypes.Idle,
			"machine ready", 20f);
		int[,] normal = GameController.ControllerInstance.mathData[0].normalSymbol.value;
		// Every cell (the reel's size kept) moves to the reel's ace or king.
		for (int reel = 0; reel < normal.GetLength(1); reel++)
			foreach (int[,] counts in new[] { normal, GameController.ControllerInstance.mathData[0].specialSymbol.value })
				for (int symbol = 0; symbol < counts.GetLength(0); symbol++)
					if (counts != normal || symbol != 5 + reel % 2)
					{
						// Target symbol alternates by reel: reel 0 collects into symbol 5 and reel
						// 1 into symbol 6. The condition skips the target cell itself so it is
						// never zeroed after being added to.
						normal[5 + reel % 2, reel] += counts[symbol, reel];
						counts[symbol, reel] = 0;
					}
	}

	static void Spin()
	{
		Click("SpinButton");
		// Waits up to 8 seconds for the reels to stop.
		WaitFor(() => GameController.ControllerInstance.spinStates == SpinStatesTypes.Idle, "reels stopped", 8f);
	}

	void Later(TimeSpan time)
	{
		// Moves the server's clock forward, then ticks so the server acts on the new time at once.
		Server.ClockOffset += time;
		Server.Tick();
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so a hidden panel counts as not shown.
	/// </summary>
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	/// <summary>
	/// Throws if the object is missing or inactive, so call it only after Shown or a wait.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	UserRecord Rival(string name)
	{
		var rival = new UserRecord { Id = "rival-" + name, FirstName = name, LoginToken = name + "-token" };
		lock (Server.Sync)
			Server.Data.Users.Add(rival);
		return rival;
	}

	/// <summary>Plays Roman in a running tournament until the player is ranked (one spin of 20 points).</summary>
	void RankedInRoman()
	{
		// With 20 points required, the first spin is enough to rank.
		Server.PointsRequired = 20;
		ToCycle(Server.TournamentBreak + TimeSpan.FromMinutes(1));
		Roman();
		Spin();
		WaitFor(() => Shown("UserScoreContents"), "player ranked");
	}

	[Fact]
	public void J14_TheLiveTournamentPassJoinsEachMachineUpToCasino()
	{
		Lobby();
		var joined = new System.Collections.Generic.List<int>();
		Action<JoinData, LeaderBoardData> record = (join, board) => joined.Add(board.MachineNumber);
		// Records each machine number the live tournament pass reports, until Casino's appears;
		// the handler is removed afterwards.
		ServerEvents.MACHINE_JOINED += record;
		UnityEngine.Object.FindObjectOfType<LiveTournamentMediator>().refreshTimer = 30f;
		WaitFor(() => joined.Contains((int)MachineType.Casino), "Casino joined");
		ServerEvents.MACHINE_JOINED -= record;
	}

	[Fact]
	public void J36_MachineJoinsItsTournamentCountsDownRanksTheSpinsAndRejoinsAtTheEnd()
	{
		Server.PointsRequired = 40;
		// The clock starts one minute before the tournament, so the countdown reads 00:00:4x or
		// 00:00:5x.
		ToCycle(Server.TournamentBreak - TimeSpan.FromMinutes(1));
		Roman();
		Assert.True(Shown("TournamentStartScreen"));
		Assert.Matches("00:00:[45]\\d", Text("StartTournamentTime"));

		// One minute later the tournament has started, showing about 30 minutes left.
		Later(TimeSpan.FromMinutes(1));
		WaitFor(() => Shown("IntoTournamentScreen"), "tournament started");
		Assert.Matches("00:(30:00|29:5\\d)", Text("IntoTournamentTime"));
		Spin();
		WaitFor(() => Text("PointsToEnter") == "20", "points after one spin");
		// 20 of the 40 required points fills half the slider.
		Assert.Equal(0.5f, GameObject.Find("EnterTournamentSlider").GetComponent<UISprite>().fillAmount);

		lock (Server.Sync)
			foreach (string name in new[] { "Ann", "Bob", "Cy" })
				Server.Data.Tournaments.Single().Players.Add(new TournamentPlayer { UserId = Rival(name).Id, Points = 1000 });
		Spin();
		WaitFor(() => Shown("UserScoreContents") && Text("UserRank1/Rank") == "# 4", "own row in the leaderboard");
		Assert.Equal("40", Text("UserRank1/Points"));
		Assert.Equal("HUD_IMG_Me content base", GameObject.Find("UserRank1/Base").GetComponent<UISprite>().spriteName);
		Assert.Equal("4", Text("Players"));
		Click("MoreButton");
		Click("TopThreeButton");
		Assert.Equal(new[] { "Ann", "Bob", "Cy" }, new[] { 1, 2, 3 }.Select(i => Text("TopRank" + i + "/Name")));

		// Ending the tournament resets the panel for the next one: no players, a 10000 pool, a
		// four-to-five-minute countdown and an empty slider.
		Later(Server.TournamentLength);
		TournamentHandler panel = UnityEngine.Object.FindObjectOfType<TournamentHandler>();
		WaitFor(() => Shown("TournamentStartScreen") && panel.PlayersNo.text == "0", "levelUpdated: the next tournament");
		Assert.Equal("10000", panel.PrizePoolValue.text);
		Assert.Matches("00:0[45]:\\d\\d", Text("StartTournamentTime"));
		Assert.Equal(0f, panel.EnterTournamentSlider.fillAmount);

		// Fourth place wins nothing, so the lose popup offers OK, and closing it must raise no
		// general popup.
		WaitFor(() => Shown("TournamentLose"), "rank popup without prize");
		Assert.Equal("You got #4 Rank", Text("TournamentResultPopUp/Rank"));
		Assert.Equal("OK", Text("CollectLabel"));
		Click("WinCollectButton");
		WaitFor(() => !Shown("TournamentResultPopUp"), "popup closed", 5f);
		Assert.False(Shown("GeneralPopUpSingle"));
	}

	[Fact]
	public void J37_RankPopUpAtTheEndPaysThePrizeWhenTheServerTakesTheCollect()
	{
		// As the only player, the player ends first, winning the 5000 prize.
		RankedInRoman();
		Later(Server.TournamentLength);
		WaitFor(() => Shown("TournamentWin"), "rank popup");
		Assert.Equal("You got #1 Rank", Text("TournamentResultPopUp/Rank"));
		Assert.Equal("Roman", Text("TournamentResultPopUp/MachineName"));
		Assert.Equal("5000", Text("TournamentWin/Prize"));
		Assert.Equal("COLLECT", Text("CollectLabel"));
		double coins = EconomyManager.totalCoins;
		Click("WinCollectButton");
		WaitFor(() => EconomyManager.totalCoins == coins + 5000, "prize paid");
		Assert.True(Server.Data.Rewards.Single().Taken);
		WaitFor(() => !Shown("TournamentResultPopUp"), "popup closed", 5f);
	}

	[Fact]
	public void J37_ARefusedCollectPaysNothingSaysSoAndIsOfferedAgainAtTheNextLogin()
	{
		RankedInRoman();
		Later(Server.TournamentLength);
		WaitFor(() => Shown("TournamentWin"), "rank popup");
		RewardRecord reward = Server.Data.Rewards.Single();
		lock (Server.Sync)
			Server.Data.Rewards.Clear();
		double coins = EconomyManager.totalCoins;
		Click("WinCollectButton");
		WaitFor(() => Shown("GeneralPopUpSingle"), "no-net popup");
		Assert.Equal(PopUpConstants.NO_NET_COINS_SAVED.title, GeneralPopUpSingle.instance.title.text);
		Assert.Equal(coins, EconomyManager.totalCoins);

		// The server still holds the prize, untaken.
		lock (Server.Sync)
			Server.Data.Rewards.Add(reward);
		// Putting the reward back and restarting shows it again at login, and this time collecting
		// pays it.
		Restart();
		Click("LaterButton");
		WaitForScene("Lobby");
		WaitFor(() => Shown("TournamentWin"), "rank popup again");
		coins = EconomyManager.totalCoins;
		Click("WinCollectButton");
		WaitFor(() => EconomyManager.totalCoins == coins + 5000, "prize paid");
		Assert.True(Server.Data.Rewards.Single().Taken);
	}

	[Fact]
	public void J37_AResultTheServerRepeatsWhilePlayingIsShownAndPaidOnce()
	{
		Roman();
		lock (Server.Sync)
			foreach (string id in new[] { "1", "2" })
				Server.Data.Rewards.Add(new RewardRecord { Id = id });
		Action<string> result = id => ServerEvents.TriggerTournamentOver(new TournamentResultData("{\"id\":\"" + id + "\",\"prize\":100,\"machine_id\":2,\"rank\":1,\"point\":40,\"machine_name\":\"Pirate\"}"));
		double coins = EconomyManager.totalCoins;
		// The first result holds the machine's queue, so the second comes again before its turn.
		result("1");
		result("2");
		result("2");
		for (int paid = 1; paid <= 2; paid++)
		{
			WaitFor(() => Shown("TournamentWin"), "rank popup");
			// Repeats the id already on screen while its popup is open; the wait for exactly 100
			// more coins per popup shows the repeat is not paid.
			result(paid.ToString());
			Click("WinCollectButton");
			WaitFor(() => EconomyManager.totalCoins == coins + 100 * paid, "prize paid");
			WaitFor(() => !Shown("TournamentResultPopUp"), "popup closed", 5f);
		}
		// A further second passes without another popup, leaving exactly 200 coins gained.
		EngineHost.Run(1f);
		Assert.False(Shown("TournamentResultPopUp"));
		Assert.Equal(coins + 200, EconomyManager.totalCoins);
	}

	[Fact]
	public void J38_JackpotLabelsOnTheMachineFollowTheServersAmounts()
	{
		Roman();
		lock (Server.Sync)
		{
			// The server's "Min" amount is shown by the MiniJackpotAmount label.
			Server.Data.Jackpots["Min"] = 123456;
			Server.Data.Jackpots["Major"] = 654321;
		}
		Spin();
		WaitFor(() => Text("MiniJackpotAmount") == "123456" && Text("MajorJackpotAmount") == "654321", "amounts from the server");
	}

	[Fact]
	public void J38_JackpotLabelsOnTheMachineShowTheAmountsBeforeAnyBet()
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		Lobby();
		Server.Tick();      // the login's push is out before the amount changes
		lock (Server.Sync)
			Server.Data.Jackpots["Min"] = 123456;
		Click("Roman");
		WaitFor(() => Shown("MiniJackpotAmount") && Text("MiniJackpotAmount") == "123456", "amount on joining the machine", 20f);
	}

	[Fact]
	public void J38_AnotherPlayersJackpotWinIsAnnouncedInTheLobby()
	{
		Lobby();
		// The rival's win is announced in the lobby with the rival's name and the server's amount,
		// and the announcement closes by itself within 5 seconds.
		JackpotWin win = Server.WinJackpot("Min", Rival("Rival").Id);
		WaitFor(() => Shown("OtherMinorJackpotWin"), "winner shown");
		Assert.Equal("Rival", Text("OtherMinorJackpotWin/WinnerName"));
		Assert.Equal(win.Amount.ToString(), Text("OtherMinorJackpotWin/WinAmount"));
		WaitFor(() => !Shown("OtherMinorJackpotWin"), "winner closes", 5f);
	}

	[Fact]
	public void J38_OwnJackpotWinIsCollectedIntoTheCoins()
	{
		Lobby();
		double coins = EconomyManager.totalCoins;
		JackpotWin win = Server.WinJackpot("Major", ProfileManager.MyProfile.Id);
		Click("CollectMajorJackpot");
		// Checked right after the click, so the coins are added as part of the collect.
		Assert.Equal(coins + win.Amount, EconomyManager.totalCoins);
		WaitFor(() => !Shown("MajorJackpotWin"), "popup closed", 3f);
	}

	[Fact]
	public void ACountdownOfADayOrMoreShowsAllItsHours()
	{
		// With a 30-hour break, the clock at the cycle's start shows 29:59, proving hours past 24
		// are not wrapped.
		Server.TournamentBreak = TimeSpan.FromHours(30);
		ToCycle(TimeSpan.Zero);
		Roman();
		Assert.Matches("29:59:\\d\\d", Text("StartTournamentTime"));
	}

	[Fact]
	public void AResultDroppedByAConnectionBreakDoesNotHoldBackTheNextOne()
	{
		Lobby();
		ServerEvents.TriggerTournamentOver(new TournamentResultData("{\"id\":\"1\",\"prize\":100,\"machine_id\":1,\"rank\":2,\"point\":40,\"machine_name\":\"Roman\"}"));
		// The first result is dropped by the connection break: no popup appears within half a
		// second, yet the next result still shows, with its own prize of 500.
		ServerEvents.TriggerConnectionBreak();
		EngineHost.Run(0.5f);
		Assert.False(Shown("TournamentResultPopUp"));
		ServerEvents.TriggerTournamentOver(new TournamentResultData("{\"id\":\"2\",\"prize\":500,\"machine_id\":1,\"rank\":1,\"point\":90,\"machine_name\":\"Roman\"}"));
		WaitFor(() => Shown("TournamentWin"), "the next result");
		Assert.Equal("500", Text("TournamentWin/Prize"));
	}

	[Fact]
	public void AJackpotWonWhilePlayingIsAnnouncedBackInTheLobby()
	{
		Roman();
		Server.WinJackpot("Major", Rival("Rival").Id);
		// The win arrives while playing; after returning through the lobby button and its OK
		// prompt, the lobby still announces it.
		EngineHost.Run(1f);
		Click("LobbyButton");
		Click("OkButton");
		WaitForScene("Lobby");
		WaitFor(() => Shown("OtherMajorJackpotWin"), "winner shown in the lobby");
		Assert.Equal("Rival", Text("OtherMajorJackpotWin/WinnerName"));
	}
}
