/*
 * Opens a machine from its lobby tile as a guest and plays it through its buttons and dialogs.
 * Outcomes are set before a spin by overwriting the loaded math model's reel counts (Reels,
 * NoWins) and, where XP matters, the XP draw (DrawXp in the base class). Spins are started by taps
 * and followed through Machine.spinStates and GameStates. Balances, XP and labels are then checked
 * against sums worked from Roman's 20-coin starting bet over 20 lines.
 */
using System;
using System.Linq;
using System.Reflection;
using Game.SlotGame.Server;
using Model.Machine;
using Network.Data;
using SlotHost;
using UnityEngine;
using Xunit;

/// <summary>A machine opened from its lobby tile and played with the spin button, the bet buttons and the dialogs.</summary>
public class MachineTests : GameTest
{
	/// <summary>
	/// The open machine's controller; it stays null until a machine scene has loaded.
	/// </summary>
	static ControllerAbstract Machine { get { return GameController.ControllerInstance; } }

	/// <summary>Logs in as a guest (one who has seen the tutorial, unless told) and taps the machine's lobby tile.</summary>
	void Open(string tile, bool tutorialSeen = true)
	{
		// Marks the tutorial as seen, so the machine opens without it.
		if (tutorialSeen)
			PlayerPrefs.SetInt("Tutorial", 1);
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		Click(tile);
		WaitForMachine();
	}

	static void WaitForMachine()
	{
		// Ready means GamePlay is loaded, the loading screen is gone and the reels are idle.
		WaitFor(() => Application.loadedLevelName == "GamePlay" && !GameController.isShowingLoadingScreen && Machine.spinStates == SpinStatesTypes.Idle,
			"machine ready:\n" + GameHost.Show(), 20f);
	}

	/// <summary>Gives all cells of each reel to one symbol, as a math model of only those symbols would (reel sizes kept).</summary>
	static void Reels(params int[] symbolOfReel)
	{
		// For each listed reel, adds up every symbol's count on it in both tables, zeroes them,
		// and gives the whole sum to the chosen symbol in the normal table. For example, counts of
		// 3, 4 and 5 become 12 cells of that one symbol. Reels past the listed ones keep their
		// counts.
		MathModelServerData.MathData model = Machine.mathData[0];
		int[,] normal = model.normalSymbol.value, special = model.specialSymbol.value;
		for (int reel = 0; reel < symbolOfReel.Length; reel++)
		{
			int cells = 0;
			for (int s = 0; s < normal.GetLength(0); s++) { cells += normal[s, reel]; normal[s, reel] = 0; }
			for (int s = 0; s < special.GetLength(0); s++) { cells += special[s, reel]; special[s, reel] = 0; }
			normal[symbolOfReel[reel], reel] = cells;
		}
	}

	/// <summary>Reels on which no line wins: Ace, King, Queen, Jack, Ace.</summary>
	static void NoWins() { Reels(5, 6, 7, 8, 5); }

	static void WaitForStop(float seconds = 6f)
	{
		// A spin that wins stops in DisplayingPaylines rather than Idle, so either state counts as
		// stopped.
		WaitFor(() => Machine.spinStates == SpinStatesTypes.Idle || Machine.spinStates == SpinStatesTypes.DisplayingPaylines, "reels stopped", seconds);
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	/// <summary>
	/// One component per reel, in reel order, so index 2 is the third reel.
	/// </summary>
	static ReelSpinningIndividual[] Strips { get { return GameObject.Find("ReelCamera").GetComponents<ReelSpinningIndividual>(); } }

	/// <summary>The names of the outcome symbols shown on the reels.</summary>
	static string[] Shown { get { return GameObject.Find("SymbolPool").GetComponentsInChildren<SymbolScript>().Select(s => s.name).ToArray(); } }

	[Fact]
	public void RomansTileOpensTheMachineWithItsReelUiBonusGameAndBet()
	{
		Open("Roman");
		Assert.Equal("Caesar", GameObject.Find("ReelCamera").GetComponent<ReelSpinningManager>().symbolPrefabs[1].name);
		// Roman plays 20 lines at one coin a line, for a total bet of 20.
		Assert.Equal(20, SlotMachineBase.paylineCount);
		Assert.Equal(20f, BetHandler.totalBet);
		Assert.Equal("20", Text("TotalBet"));
		Assert.Equal("20000", Text("TotalCoins"));
		Assert.Null(GameObject.Find("LoadingScreen"));
	}

	[Fact]
	public void TheBetLabelsOfTheBottomPanelAndTheTutorialShowTheTotalBetAsTheyAppear()
	{
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		Click("Roman");
		WaitFor(() => GameObject.Find("Tutorial(Clone)") != null, "machine UI", 20f);
		Assert.Equal("20", Text("TotalBet"));
		Assert.Equal("20", GameObject.Find("Tutorial(Clone)").GetComponent<Tutorial>().TotalBetLabel.text);
		WaitForMachine();
	}

	[Fact]
	public void ADownloadedMachineOpensFromItsBundleFiles()
	{
		Start();
		EconomyManager.UnLockMachine(MachineType.Arabian);
		Click("LaterButton");
		WaitForScene("Lobby");
		Click("Arabian");
		// The first tap downloads; an empty downloader list means it has finished, and the second
		// tap opens the machine from the bundle files.
		WaitFor(() => MachineDownLoader.IsMachineDownloaded(3) && GameController.downloaders.Count == 0, "machine 3 downloaded", 15f);
		Click("Arabian");
		WaitForMachine();
		Assert.Equal("Genie", GameObject.Find("ReelCamera").GetComponent<ReelSpinningManager>().symbolPrefabs[1].name);
		Assert.Equal(1500, Machine.mathData.SymbolPayoutGroup[0, 0]);
		Assert.Equal(20f, BetHandler.totalBet);
		// A spin with no wins checks that the downloaded machine plays.
		NoWins();
		Click("SpinButton");
		WaitForStop();
	}

	[Fact]
	public void SpinChargesTheBetAddsXpPaysTheLinesAndSavesTheEconomy()
	{
		Open("Roman");
		// Jack, Jack, Jack, Ace, King: every line wins three Jacks.
		Reels(8, 8, 8, 5, 6);
		DrawXp(new Highest());
		Click("SpinButton");
		WaitForStop();
		// Twenty lines of three Jacks at one coin a line: 20 x 5; a fifth of the bet as XP, with no XP symbol drawn.
		Assert.Equal(20000 - 20 + 100, EconomyManager.totalCoins);
		// A fifth of the 20-coin bet.
		Assert.Equal(4, EconomyManager.totalXp);
		// Three visible rows on each of the three Jack reels.
		Assert.Equal(9, Shown.Count(name => name == "Jack"));
		Assert.Equal("100", Text("Win"));
		// The label catches up with the balance after the win is shown.
		WaitFor(() => Text("TotalCoins") == "20080", "balance label");
		SlotGameServer.UserRecord user = Server.FindUserByToken(ProfileManager.MyProfile.LoginToken);
		WaitFor(() => user.Spins == 1 && user.TotalCoins == 20080, "spin and profile on the server");
		Assert.Equal(20, user.TotalBets);
		Assert.Equal(100, user.TotalWon);
		// Reloading from the save file shows that the balance was saved.
		EconomyManager.Initialize();
		Assert.Equal(20080, EconomyManager.totalCoins);
	}

	[Fact]
	public void ASecondTapOrATapOnAReelStopsTheReelsEarlyOnTheSameOutcome()
	{
		Open("Roman");
		NoWins();
		Click("SpinButton");
		WaitFor(() => Strips.All(s => s.isOutcomeAvailable), "outcome drawn");
		// A copy, since the array is overwritten by the next spin.
		int[,] outcome = (int[,])SlotMachineBase.spinOutcomeSymbols.Clone();
		Click("SpinButton");
		WaitForStop(1.5f);
		Assert.Equal(outcome, SlotMachineBase.spinOutcomeSymbols);

		Click("SpinButton");
		// Keeps tapping the third reel until it no longer accepts a stop, or the tap itself is
		// refused.
		WaitFor(() => !Machine.spinningManager.manager.canStop[2] || !GameHost.Click("Reel3"), "tap on reel 3");
		WaitFor(() => !Strips[2].underSpin, "reel 3 stopped", 1.2f);
		// Only the tapped reel stops early; the fifth is still spinning.
		Assert.True(Strips[4].underSpin);
		WaitForStop();
	}

	[Fact]
	public void AutoSpinRunsTheChosenCountUntilTheCoinsRunOut()
	{
		Open("Roman");
		NoWins();
		PlayerLocalData.FastSpin = true;
		PlayerLocalData.IsBankrupt = true;
		// With a bet of 20, spins leave 45, 25 and then 5, which is too little for a fourth spin.
		EconomyManager.totalCoins = 65;
		Assert.DoesNotContain("AutoSpinCounts", GameHost.Show());
		// The counts only appear after a long press; 10 is chosen, but the coins end the run after
		// three spins and the machine returns to normal spins.
		Assert.True(GameHost.Press("SpinButton", 0.6f));
		Click("10");
		Assert.Equal(GameStatesTypes.AutoSpin, Machine.GameStates);
		WaitFor(() => GameObject.Find("OutOfCoinsDialogbox(Clone)") != null, "out of coins after three spins", 12f);
		Assert.Equal(5, EconomyManager.totalCoins);
		Assert.Equal(3, EconomyManager.totalSpins);
		Assert.Equal(GameStatesTypes.NormalSpin, Machine.GameStates);
	}

	[Fact]
	public void TheBetStepsWithinTheMachinesMarginsAndTheLevelsMaximum()
	{
		Open("Roman");
		Click("BetUpButton");
		Click("BetUpButton");
		Click("BetUpButton");
		// Roman's totals are 4, 8, 20, 40, 80, 200, ...; level 1 bets at most 100.
		Assert.Equal(80f, BetHandler.totalBet);
		Assert.Equal("80", Text("TotalBet"));
		// A fifth of the 80-coin bet.
		Assert.Equal("16", Text("XpPerSpin"));
		Click("BetDownButton");
		Assert.Equal(40f, BetHandler.totalBet);
		// 40 over 20 lines.
		Assert.Equal("2", Text("BetPerLine"));
	}

	[Fact]
	public void WinningPaylinesShowInTurnAndHideOnTheNextTap()
	{
		Open("Roman");
		Reels(8, 8, 8, 5, 6);
		Click("SpinButton");
		WaitFor(() => GameObject.Find("PaylineBox1") != null, "first payline");
		// Line 0 runs along the middle row; the boxes mark the three matched reels.
		Assert.Equal(ReelSpinningManager.visibleSymbolsPosition[1], GameObject.Find("PaylineBox1").transform.position);
		Assert.NotNull(GameObject.Find("PaylineBox3"));
		Assert.Null(GameObject.Find("PaylineBox4"));
		Assert.Equal(3, GameObject.Find("SymbolPool").GetComponentsInChildren<Animator>().Count(a => a.GetBool("PlayWinAnim")));
		// The lines are shown in turn; the next one shown runs along the top row.
		WaitFor(() => GameObject.Find("PaylineBox1").transform.position == ReelSpinningManager.visibleSymbolsPosition[0], "second payline (top row)", 3f);
		Click("SpinButton");
		WaitFor(() => Machine.spinStates == SpinStatesTypes.Idle, "paylines hidden");
		Assert.Null(GameObject.Find("PaylineBox1"));
	}

	[Fact]
	public void EnoughXpLevelsUpPaysTheBonusAndUnlocksTheNextMachine()
	{
		Open("Roman");
		NoWins();
		// 96 XP plus the 4 XP of a 20-coin spin reaches level 2.
		EconomyManager.ChangeXp(96);
		Click("SpinButton");
		WaitFor(() => GameObject.Find("MachineUnlock(Clone)") != null, "unlock dialog");
		// The unlock dialog for the next machine comes first; the level-up dialog follows once it
		// is closed.
		Assert.Equal("2_LOBBY_TITLE", GameObject.Find("Machine").GetComponent<UISprite>().spriteName);
		Click("CloseButton");
		WaitFor(() => GameObject.Find("LevelUpDialogbox(Clone)") != null, "level-up dialog");
		Assert.Equal("2", Text("LevelUpDialogbox(Clone)/Contents/Level"));
		Assert.Equal("500", Text("Reward"));
		Assert.Equal(2, EconomyManager.currentLevel);
		// The bet, then the 500-coin level-up reward.
		Assert.Equal(20000 - 20 + 500, EconomyManager.totalCoins);
		Click("CollectButton");
		WaitFor(() => Machine.GameStates == GameStatesTypes.NormalSpin && GameObject.Find("LevelUpDialogbox(Clone)") == null, "back to play", 5f);
		EconomyManager.Initialize();
		// Reloading from the save file shows that the unlock was saved.
		Assert.True(EconomyManager.IsMachineUnLocked(MachineType.Pirate));
	}

	[Fact]
	public void WithTooFewCoinsForTheBetTheOutOfCoinsDialogOffersCoins()
	{
		Open("Roman");
		EconomyManager.totalCoins = 19;
		Click("SpinButton");
		// 19 coins is under the 20-coin bet, so no spin starts.
		Assert.Equal(SpinStatesTypes.Idle, Machine.spinStates);
		Assert.Equal("YOU'RE OUT OF COINS!", Text("OutOfCoinsDialogbox(Clone)/Contents/Title"));
		Assert.Equal("88K", Text("OutOfCoinsDialogbox(Clone)/Contents/Coins"));
		Click("BuyButton");
		// The billing stand-in answers unpaid: the purchase fails and no coins come.
		Assert.False(PurchaseDialogBox.purchaseOpen);
		Assert.Equal(19, EconomyManager.totalCoins);
	}

	[Fact]
	public void TheTutorialOfTheFirstRomanPlayWalksThroughASpinAndThePayTable()
	{
		Open("Roman", false);
		Assert.Equal("Welcome! Let's learn how to play.", Text("Step1"));
		// Three steps before the tutorial asks for a spin.
		for (int i = 0; i < 3; i++)
			Click("NextButton");
		NoWins();
		Click("TutorialSpinButton");
		WaitFor(() => GameObject.Find("Step5") != null, "tutorial back after the spin", 8f);
		for (int i = 0; i < 5; i++)
			Click("NextButton");
		Assert.Equal("Symbols", Text("Heading"));
		Click("NextButton");
		Assert.Equal("Paylines", Text("Heading"));
		Click("NextButton");
		Click("NextButton");
		// The last steps close both the tutorial and its pay table, and the tutorial is marked as
		// seen.
		Assert.Null(GameObject.Find("Tutorial(Clone)"));
		Assert.Null(GameObject.Find("PayTable(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));

		Click("PayTableButton");
		// Opened from its button, the pay table starts on Free Spins; two steps right from
		// Paylines reach Bonus Game, its last page, where no right button is shown.
		Assert.Equal("Free Spins", Text("Heading"));
		Click("LeftButton");
		Assert.Equal("Paylines", Text("Heading"));
		Click("RightButton");
		Click("RightButton");
		Assert.Equal("Bonus Game", Text("Heading"));
		Assert.Null(GameObject.Find("RightButton"));
	}

	[Fact]
	public void TheLobbyButtonAsksThenStandsUpAndLoadsTheLobby()
	{
		Open("Roman");
		Click("LobbyButton");
		Assert.Equal(PopUpConstants.EXIT_LOBBY.title, Text("Message"));
		// Confirming the popup leaves the machine for the lobby, and no reel remains.
		Click("OkButton");
		WaitForScene("Lobby");
		Assert.Null(GameObject.Find("Reel"));
	}
}
