using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.SlotGame.Server;
using Model.Machine;
using Network.Data;
using SlotGameServer;
using SlotHost;
using UnityEngine;
using Xunit;

/// <summary>Free spins, the machine features, the on-reel cash bonus and the win celebrations, played from the lobby.</summary>
public class FeatureTests : GameTest
{
	static ControllerAbstract Machine { get { return GameController.ControllerInstance; } }

	/// <summary>Lands the next spins on the boards queued, through the machine's own outcome code: each board goes to
	/// the top of the freshly shuffled reel strips and every reel stops there.</summary>
	class Landing : ISpinOutcome
	{
		public static readonly Queue<int[,]> Boards = new Queue<int[,]>();
		static readonly FieldInfo Outcome = typeof(SlotMachine).GetField("spinOutcomeCalculator", BindingFlags.NonPublic | BindingFlags.Instance);
		static readonly FieldInfo Stops = typeof(SpinOutcomeBase).GetField("randoms", BindingFlags.NonPublic | BindingFlags.Instance);
		readonly ISpinOutcome drawn;

		Landing(ISpinOutcome drawn) { this.drawn = drawn; }

		/// <summary>The draw the XP symbol step takes: by default one that lands none, so that a board lands as queued.</summary>
		public static System.Random Xp;

		/// <summary>Puts itself before the current machine's outcome code and fixes its XP symbol draw (each spin starts with
		/// this; a cascade does not).</summary>
		public static void Install()
		{
			SlotMachine machine = GameController.ControllerInstance.currentMachine;
			if (!(Outcome.GetValue(machine) is Landing))
				Outcome.SetValue(machine, new Landing((ISpinOutcome)Outcome.GetValue(machine)));
			DrawXp(Xp);
		}

		public int[,] GetPaylinesCurrentSpin()
		{
			if (Boards.Count == 0)
				return drawn.GetPaylinesCurrentSpin();
			int[,] board = Boards.Dequeue();
			for (int column = 0; column < board.GetLength(1); column++)
				for (int row = 0; row < board.GetLength(0); row++)
					SlotMachineBase.reelConfiguration[column][row] = board[row, column];
			var stops = (List<System.Random>)Stops.GetValue(drawn);
			System.Random[] own = stops.ToArray();
			for (int i = 0; i < stops.Count; i++)
				stops[i] = new Lowest();
			try { return drawn.GetPaylinesCurrentSpin(); }
			finally { stops.Clear(); stops.AddRange(own); }
		}
	}

	public FeatureTests()
	{
		Landing.Boards.Clear();
		Landing.Xp = new Highest();
		EventManager.StartSpinEvent -= Landing.Install;
		EventManager.StartSpinEvent += Landing.Install;
		PlayerLocalData.FastSpin = true;
	}

	/// <summary>Columns of Ace, King, Queen, Ace, King: no line wins.</summary>
	static int[,] NoWin()
	{
		return new[,] { { 5, 6, 7, 5, 6 }, { 5, 6, 7, 5, 6 }, { 5, 6, 7, 5, 6 } };
	}

	/// <summary>No line wins, with a scatter at the top of the first reels.</summary>
	static int[,] Scatters(int count)
	{
		int[,] board = NoWin();
		for (int column = 0; column < count; column++)
			board[0, column] = 99;
		return board;
	}

	/// <summary>Three of a symbol along the middle line only.</summary>
	static int[,] ThreeOnTheMiddleLine(int symbol)
	{
		int[,] board = NoWin();
		for (int column = 0; column < 3; column++)
			board[1, column] = symbol;
		return board;
	}

	static void Land(params int[][,] boards)
	{
		foreach (int[,] board in boards)
			Landing.Boards.Enqueue(board);
	}

	/// <summary>Logs in as a guest who has seen the tutorial, with the machines named unlocked, and opens the first from its
	/// lobby tile (downloading it first when it is an online one).</summary>
	void Open(params string[] tiles)
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		EconomyManager.Initialize();
		foreach (string tile in tiles)
			EconomyManager.UnLockMachine((MachineType)System.Enum.Parse(typeof(MachineType), tile));
		EconomyManager.SaveDataToFile(false);
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		Tap(tiles[0]);
	}

	/// <summary>Taps a lobby tile; a machine not downloaded yet downloads on the first tap and opens on the next.</summary>
	static void Tap(string tile)
	{
		var type = (MachineType)System.Enum.Parse(typeof(MachineType), tile);
		Click(tile);
		if (type != MachineType.Roman && type != MachineType.Pirate && !MachineDownLoader.IsMachineDownloaded((int)type))
		{
			WaitFor(() => MachineDownLoader.IsMachineDownloaded((int)type) && GameController.downloaders.Count == 0, tile + " downloaded", 15f);
			Click(tile);
		}
		WaitFor(() => Application.loadedLevelName == "GamePlay" && !GameController.isShowingLoadingScreen && Machine.MachineType == type
			&& Machine.spinStates == SpinStatesTypes.Idle, tile + " ready:\n" + GameHost.Show(), 20f);
	}

	/// <summary>Logs in again as the guest and opens the machine, as a player coming back does.</summary>
	void Reopen(string tile)
	{
		Click("LaterButton");
		WaitForScene("Lobby");
		Tap(tile);
	}

	void BackToLobby()
	{
		Click("LobbyButton");
		Click("OkButton");
		WaitForScene("Lobby");
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	/// <summary>Taps the spin button (after a tap that hides the paylines of a win on show) and waits for the reels.</summary>
	static void Spin()
	{
		if (Machine.spinStates == SpinStatesTypes.DisplayingPaylines)
			Click("SpinButton");
		WaitFor(() => Machine.spinStates == SpinStatesTypes.Idle && CommandQueue.queue.Count == 0 && !CommandQueue.isRunning, "ready to spin:\n" + GameHost.Show());
		Click("SpinButton");
		WaitForStop();
	}

	static void WaitForStop()
	{
		WaitFor(() => Machine.spinStates != SpinStatesTypes.Spinning, "reels stopped", 8f);
	}

	static void WaitForShown(string name, float seconds = 10f)
	{
		WaitFor(() => GameObject.Find(name) != null, name + " shown:\n" + GameHost.Show(), seconds);
	}

	static void WaitForPlay()
	{
		WaitFor(() => Machine.GameStates == GameStatesTypes.NormalSpin && Machine.spinStates == SpinStatesTypes.Idle, "back to play:\n" + GameHost.Show(), 10f);
	}

	[Fact]
	public void ScattersWinFreeSpinsInTheChosenRomanModeWithItsMultiplierRetriggerAndOutroTotal()
	{
		Open("Roman");
		Land(Scatters(3));
		Spin();
		WaitForShown("FreeSpinEntryDialogbox(Clone)");
		WaitForShown("ChooseAnimalDialogBox(Clone)");

		// Mode 1: five spins at x4 on math model 1.
		Land(ThreeOnTheMiddleLine(8), Scatters(3));
		Click("ChooseAnimalDialogBox(Clone)/1");
		Assert.Equal(GameStatesTypes.FreeSpin, Machine.GameStates);
		Assert.Same(Machine.mathData[1], SlotMachineBase.currentMathData);
		Assert.Equal(4, SlotMachineBase.Multiplier);
		Assert.Equal(MachineType.Roman, EconomyManager.saveData.freeSpinMachine);
		Assert.Equal(1, EconomyManager.saveData.freeSpinMathModel);
		double coins = EconomyManager.totalCoins;
		WaitFor(() => SlotMachineBase.FreeSpinWinnedCoins == 20, "three Jacks paid at x4");
		Assert.Equal(coins + 20, EconomyManager.totalCoins);
		Assert.Equal("20", Text("Win"));
		Assert.Equal("4", Text("FreeSpinsLeft/Multiplier"));

		// The retrigger adds the ten spins of three scatters to the three left.
		WaitForShown("FreeSpinRetriggerDialogBox(Clone)");
		Assert.Equal("10", Text("FreeSpinRetriggerDialogBox(Clone)/Count"));
		Assert.Equal(13, SlotMachineBase.CurrentFreeSpins);
		Assert.Equal(13, EconomyManager.saveData.currentFreeSpins);
		for (int i = 0; i < 13; i++)
			Land(NoWin());
		Click("ContinueFreeSpins");
		WaitForShown("UpdatedFreeSpinOutroDialogBox(Clone)", 60f);
		Assert.Equal(coins + 20, EconomyManager.totalCoins);
		Assert.Equal("in 15 FREE Spins", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Spins"));
		Assert.Equal("20", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Coins"));
		Click("FreeSpinsCollect");
		WaitForPlay();
		Assert.Same(Machine.mathData[0], SlotMachineBase.currentMathData);
		Assert.Equal(1, SlotMachineBase.Multiplier);
		Assert.Equal(0, EconomyManager.saveData.currentFreeSpins);
	}

	[Fact]
	public void InFreeSpinsTheReelsSpinningUpwardKeepTheirStripOnItsSlots()
	{
		Open("Roman");
		Land(Scatters(3));
		Spin();
		WaitForShown("ChooseAnimalDialogBox(Clone)");
		Land(NoWin());
		Click("ChooseAnimalDialogBox(Clone)/1");
		WaitFor(() => Machine.spinStates == SpinStatesTypes.Spinning, "free spin started");
		WaitForStop();

		// The first reel spins upward in free spins; after its last step the strip still fills the slots one gap apart
		// from the top one down, none above it and none left empty.
		ReelSpinningIndividual reel = Machine.spinningManager.gameObject.GetComponents<ReelSpinningIndividual>()[0];
		Assert.Equal(-1, Private<int>(reel, "direction"));
		float top = Private<float>(reel, "maxDistance"), gap = Private<float>(reel, "gap");
		Vector3[] slots = Private<Vector3[]>(reel, "initialPos");
		Assert.Equal(Enumerable.Range(0, slots.Length).Select(i => top - gap * i), slots.Select(slot => slot.y).OrderByDescending(y => y));
	}

	static T Private<T>(object owner, string field)
	{
		return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	[Fact]
	public void FreeSpinsAndABonusGameLeftUnfinishedResumeFromTheSavedStateOnTheNextRun()
	{
		Open("Roman");
		Land(Scatters(3));
		Spin();
		WaitForShown("ChooseAnimalDialogBox(Clone)");
		Land(ThreeOnTheMiddleLine(8));
		Click("ChooseAnimalDialogBox(Clone)/2");
		WaitFor(() => SlotMachineBase.FreeSpinWinnedCoins == 10 && Machine.spinStates != SpinStatesTypes.Spinning, "first free spin paid");

		Restart();
		Land(Enumerable.Repeat(NoWin(), 9).ToArray());
		Reopen("Roman");
		Assert.Equal(GameStatesTypes.FreeSpin, Machine.GameStates);
		Assert.Same(Machine.mathData[2], SlotMachineBase.currentMathData);
		Assert.Equal(2, SlotMachineBase.Multiplier);
		Assert.Equal(10, SlotMachineBase.freeSpinCount);
		WaitForShown("UpdatedFreeSpinOutroDialogBox(Clone)", 40f);
		Assert.Equal("in 10 FREE Spins", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Spins"));
		Assert.Equal("10", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Coins"));
		Click("FreeSpinsCollect");
		WaitForPlay();

		int[,] bonus = NoWin();
		for (int column = 0; column < 3; column++)
			bonus[0, column] = 100;
		Land(bonus);
		Spin();
		WaitForShown("StartBonus");
		Assert.True(EconomyManager.saveData.bonusGameWinned);
		Restart();
		Reopen("Roman");
		Assert.Equal(GameStatesTypes.MiniGame, Machine.GameStates);
		WaitForShown("StartBonus");
	}

	[Fact]
	public void GiftedFreeSpinsPlayOnTheChosenMachineWithoutBetOrScattersThenTheOutroShowsTheirWin()
	{
		UserRecord player, friend;
		lock (Server.Sync)
		{
			player = new UserRecord { Id = (Server.Data.NextUserId++).ToString(), LoginType = "facebook", FbId = FB.StandInUserId, LoginToken = "player" };
			friend = new UserRecord { Id = (Server.Data.NextUserId++).ToString(), LoginType = "facebook", FbId = "fb-friend", LoginToken = "friend" };
			Server.Data.Users.Add(player);
			Server.Data.Users.Add(friend);
			Server.Data.Gifts.Add(new GiftRecord { Id = (Server.Data.NextGiftId++).ToString(), FromUserId = friend.Id, ToUserId = player.Id, GiftType = "freespins", SentAt = Server.Now });
		}
		Server.MakeFriends(player.FbId, friend.FbId);
		PlayerPrefs.SetInt("Tutorial", 1);
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		Click("CollectGiftsButton");
		Click("CollectButton");
		WaitForShown("ChooseAMachine");
		Land(ThreeOnTheMiddleLine(8), ThreeOnTheMiddleLine(8), ThreeOnTheMiddleLine(8));
		Tap("Roman");
		WaitForShown("FreeSpinEntryDialogbox(Clone)");
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Enumerable.Range(0, 5).Select(column => SlotMachineBase.specialSymbolCount[0, column]));
		Assert.Equal(2, Machine.mathData[0].specialSymbol.value[0, 0]);

		double coins = EconomyManager.totalCoins;
		for (int spin = 0; spin < 3; spin++)
			Spin();
		// Three Jacks pay 5 a line, at the machine's default bet for gifted spins.
		float win = 3 * 5 * BetHandler.betPerLine;
		WaitFor(() => SlotMachineBase.FreeSpinWinnedCoins == win, "three wins");
		Assert.Equal(coins + win, EconomyManager.totalCoins);
		Spin();
		WaitForShown("UpdatedFreeSpinOutroDialogBox(Clone)");
		Assert.Equal("in 3 FREE Spins", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Spins"));
		Assert.Equal(win + "", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Coins"));
		// The server hears of the wins, but of no bet.
		WaitFor(() => player.TotalWon == win, "wins reported");
		Assert.Equal(0, player.TotalBets);
		Click("FreeSpinsCollect");
		WaitForPlay();
		Assert.Equal(2, SlotMachineBase.specialSymbolCount[0, 0]);
		Land(NoWin());
		Spin();
		Assert.Equal(coins + win - BetHandler.totalBet, EconomyManager.totalCoins);
		// The bet steps down from the default bet the gifted spins took (40 at level 1) to the margin below it.
		Assert.Equal(40f, BetHandler.totalBet);
		WaitFor(() => Machine.spinStates == SpinStatesTypes.Idle && CommandQueue.queue.Count == 0 && !CommandQueue.isRunning, "ready to bet");
		Click("BetDownButton");
		Assert.Equal(20f, BetHandler.totalBet);
	}

	static int[,] Columns(params int[] symbols)
	{
		var board = new int[3, symbols.Length];
		for (int column = 0; column < symbols.Length; column++)
			for (int row = 0; row < 3; row++)
				board[row, column] = symbols[column];
		return board;
	}

	static bool Active(string name) { return GameObject.Find(name) != null; }

	/// <summary>Goes back to the lobby and opens the next machine, as a player moving on does.</summary>
	void Next(string tile)
	{
		BackToLobby();
		Tap(tile);
	}

	[Fact]
	public void ExpandingRandomAndStickyWildsStandInForTheSymbolsOfTheirColumns()
	{
		// Arabian: a wild on reel 2 fills its column, so all twenty lines run Queen, wild, Queen.
		Open("Arabian", "Underwater", "Egyptian");
		int[,] board = Columns(7, 5, 7, 5, 6);
		board[0, 1] = 0;
		Land(board);
		Spin();
		Assert.Equal(20 * 5, SlotMachineBase.winnedCoins);
		WaitForShown("ExpandingWild2");

		// Underwater: two random wilds on reel 2 (as its math may draw them), and each line through one pays double.
		Next("Underwater");
		Machine.mathData[0].randomWildCountProbabilities[0] = 0;
		Machine.mathData[0].randomWildCountProbabilities[1] = 0;
		Machine.mathData[0].randomWildCountProbabilities[2] = 1;
		Machine.mathData[0].randomWildColumnProbabilities[0] = 0;
		Machine.mathData[0].randomWildColumnProbabilities[1] = 1;
		Land(Columns(7, 5, 7, 5, 6));
		Spin();
		int[] wilds = Enumerable.Range(0, 3).Where(row => SlotMachineBase.spinOutcomeSymbols[row, 1] == 1005).ToArray();
		Assert.Equal(2, wilds.Length);
		Assert.Equal(Enumerable.Range(0, 20).Count(line => wilds.Contains(SlotMachineBase.paylineGroup[line, 1] % 3)), SlotMachineBase.matchData.Count);
		Assert.Equal(SlotMachineBase.matchData.Count * 5 * 2, SlotMachineBase.winnedCoins);
		Assert.Equal(Enumerable.Repeat("X 2", SlotMachineBase.matchData.Count), Machine.animatedTexts.Values.Select(text => text.GetComponent<UILabel>().text));

		// Egyptian: in free spins reel 3 stays wild, so the seven lines from the top left run Queen, Queen, wild.
		Next("Egyptian");
		Land(Scatters(3));
		Spin();
		WaitForShown("ChooseAnimalDialogBox(Clone)");
		board = Columns(7, 7, 5, 5, 6);
		board[1, 0] = board[2, 0] = 5;
		Land(board);
		Land(Enumerable.Repeat(NoWin(), 9).ToArray());
		Click("StartFreeSpins");
		WaitForShown("ExpandingWild3");
		WaitFor(() => SlotMachineBase.FreeSpinWinnedCoins > 0, "first free spin paid");
		Assert.Equal(7 * 5, SlotMachineBase.winnedCoins);
		WaitForShown("UpdatedFreeSpinOutroDialogBox(Clone)", 40f);
		Assert.Equal("35", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Coins"));
		Click("FreeSpinsCollect");
		WaitForPlay();
		Assert.False(Active("ExpandingWild3"));
		Assert.Null(SlotMachineBase.stickyWildColumn);
	}

	/// <summary>The names of the outcome symbols shown on the reels.</summary>
	static string[] Shown { get { return GameObject.Find("SymbolPool").GetComponentsInChildren<SymbolScript>().Select(s => s.name).ToArray(); } }

	[Fact]
	public void StackedSplitCashAndXpSymbolsLandAsTheirMachinesMathPlacesThem()
	{
		// Egyptian's base game stacks its wilds and Pharaohs three high on the reels and shows a stack as one symbol.
		Open("Egyptian", "Casino");
		foreach (int[] reel in SlotMachineBase.reelConfiguration)
			foreach (int symbol in new[] { 0, 1 })
				Assert.All(Enumerable.Range(0, reel.Length).Where(i => reel[i] == symbol && (i == 0 || reel[i - 1] != symbol)),
					start => Assert.Equal(0, reel.Skip(start).TakeWhile(s => s == symbol).Count() % 3));
		Land(Columns(1, 5, 6, 7, 5));
		Spin();
		Assert.Equal(Machine.pool.symbolPointer[0], Machine.pool.symbolPointer[2]);

		// Casino's base reels carry split symbols.
		Next("Casino");
		Assert.All(SlotMachineBase.reelConfiguration, reel => Assert.Contains(1100, reel));
		int[,] board = NoWin();
		board[1, 4] = 1100;
		Land(board);
		Spin();
		Assert.Contains("SplitDouble", Shown);

		// In Casino's free spins two cash symbols land each spin, each paying the total bet into the free-spin total.
		Machine.mathData[1].specialMathData.specialSymbolProbabilities[0] = 0;
		Machine.mathData[1].specialMathData.specialSymbolProbabilities[1] = 0;
		Machine.mathData[1].specialMathData.specialSymbolProbabilities[2] = 1;
		Machine.mathData[1].specialMathData.cashRewardedProbability[0] = 1;
		Land(Scatters(3));
		Spin();
		WaitForShown("ChooseAnimalDialogBox(Clone)");
		double coins = EconomyManager.totalCoins;
		Land(Enumerable.Repeat(NoWin(), 8).ToArray());
		Click("StartFreeSpins");
		WaitFor(() => SlotMachineBase.FreeSpinWinnedCoins == 40, "two cash symbols paid");
		Assert.Equal(2, Shown.Count(name => name == "Cash"));
		WaitForShown("UpdatedFreeSpinOutroDialogBox(Clone)", 40f);
		Assert.Equal("320", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Coins"));
		Assert.Equal(coins + 320, EconomyManager.totalCoins);
		Click("FreeSpinsCollect");
		WaitForPlay();

		// An XP symbol (on about a fifth of the spins; here the lowest draw lands one) adds a fifth of the bet in XP, as the
		// spin itself does.
		Landing.Xp = new Lowest();
		double xp = EconomyManager.totalXp;
		Land(NoWin());
		Spin();
		Assert.Equal(1, SlotMachineBase.xpSymbolWinned);
		Assert.Equal(xp + 2 * 0.2 * BetHandler.totalBet, EconomyManager.totalXp, 3);
		Assert.Equal(1, Shown.Count(name => name == "XpSymbol"));
	}

	[Fact]
	public void GemsCascadesAWinOutOfTheReelsAndRefillsThemUntilNoLineWins()
	{
		Open("Gems");
		Assert.IsType<GemsController>(Machine);
		// Three Emeralds along the top line; the Sapphire, Diamond and Topaz falling into their place win nothing.
		int[,] board = Columns(3, 4, 5, 3, 4);
		board[0, 0] = board[0, 1] = board[0, 2] = 2;
		Land(board, Columns(3, 4, 5, 3, 4));
		Landing.Install();
		double coins = EconomyManager.totalCoins;
		Click("SpinButton");
		WaitFor(() => Landing.Boards.Count == 0 && Machine.spinStates == SpinStatesTypes.Idle, "cascade over:\n" + GameHost.Show(), 15f);
		Assert.Equal(coins - 20 + 25, EconomyManager.totalCoins);
		Assert.Equal("25", Text("Win"));
		// The server counts one bet for the paid spin and none for the re-spin that refilled the reels.
		EngineHost.Run(1f);
		Assert.Equal(20, Server.FindUser(ProfileManager.MyProfile.Id).TotalBets);
		// The won cells were refilled from above: each reel now shows one symbol top to bottom.
		Assert.Equal(new[] { 5003, 5004, 5005 }, Enumerable.Range(0, 3).Select(column => SlotMachineBase.spinOutcomeSymbols[0, column]));
		Assert.Equal(new[] { "Sapphire", "Sapphire", "Sapphire", "Diamond", "Diamond", "Diamond", "Topaz", "Topaz", "Topaz" },
			Enumerable.Range(0, 9).Select(cell => Machine.pool.GetSymbolTransform(cell).name));
	}

	[Fact]
	public void ThreeCashSymbolsOpenTheCashBonusWhosePickPaysItsMultipleOfTheBetOnce()
	{
		Open("Casino");
		int[,] board = NoWin();
		for (int column = 0; column < 3; column++)
			board[0, column] = 101;
		Land(board);
		Spin();
		double coins = EconomyManager.totalCoins;
		Click("StartCashBonus");
		WaitForShown("CasinoOnReelGame(Clone)");
		Assert.Equal(Machine.pool.GetSymbolTransform(0).position, GameObject.Find("CasinoOnReelGame(Clone)/0").transform.position);
		// One tap is seen, on a frame that runs no fixed step too (one that follows another at once).
		EngineHost.Frame();
		Assert.True(GameHost.Click("CasinoOnReelGame(Clone)/0"));
		WaitForShown("CasinoOnReelGame(Clone)/0/Amount");
		string pick = GameObject.Find("CasinoOnReelGame(Clone)/0/Amount").GetComponent<EasyFontTextMesh>().Text;
		Assert.Contains(float.Parse(pick.TrimEnd('x')), Machine.mathData[0].specialMathData.cashRewarded);
		float won = float.Parse(pick.TrimEnd('x')) * BetHandler.totalBet;
		WaitForShown("OnReelExitDialogBox(Clone)");
		Assert.Equal(won + "", Text("OnReelExitDialogBox(Clone)/Amount"));
		Assert.Equal(coins + won, EconomyManager.totalCoins);
		Click("CashBonusCollect");
		WaitFor(() => !Active("CasinoOnReelGame(Clone)") && Machine.spinStates == SpinStatesTypes.Idle, "back to play");
		EngineHost.Run(1f);
		Assert.Equal(coins + won, EconomyManager.totalCoins);
		var saved = new SaveData();
		saved.GetDataFromFile();
		Assert.Equal(coins + won, saved.totalCoins);
	}

	/// <summary>Waits until done, collecting the level-up (and machine unlock) dialogs that XP brings meanwhile.</summary>
	static void PastLevelUps(System.Func<bool> done, string what)
	{
		WaitFor(() =>
		{
			foreach (string button in new[] { "LevelUpDialogbox(Clone)/Contents/CollectButton", "MachineUnlock(Clone)/Contents/CloseButton" })
				if (Active(button))
					GameHost.Click(button);
			return done();
		}, what + ":\n" + GameHost.Show(), 20f);
	}

	[Fact]
	public void BigMegaSuperFiveAndFourOfAKindWinsShowTheirCelebrationAndItsCollectGivesTheWinAsXp()
	{
		Open("Roman");
		// Along the middle line: four Jacks, five Jacks, five Helmets (10 x the bet), five Caesars (25 x), five wilds (50 x).
		var wins = new[] { (8, 4, "FourOfKind", "4ofaKind"), (8, 5, "FiveOfKind", "5OfaKind"), (3, 5, "BigWin", "Big_Win"),
			(1, 5, "MegaWin", "Mega_Win"), (0, 5, "SuperWin", "Super_Win") };
		foreach (var (symbol, count, overlay, banner) in wins)
		{
			int[,] board = NoWin();
			for (int column = 0; column < count; column++)
				board[1, column] = symbol;
			Land(board);
			Spin();
			PastLevelUps(() => Active(overlay + "(Clone)"), overlay);
			Click(overlay + "Continue");
			WaitForShown("WinCelebrationDialogBox(Clone)");
			Assert.Equal(banner, GameObject.Find("Banner").GetComponent<UISprite>().spriteName);
			Assert.Equal(SlotMachineBase.winnedCoins + "", Text("WinCelebrationDialogBox(Clone)/Contents/Amount"));
			double xp = EconomyManager.totalXp;
			Click("CelebrationCollect");
			Assert.Equal(xp + SlotMachineBase.winnedCoins, EconomyManager.totalXp);
			PastLevelUps(() => CommandQueue.queue.Count == 0 && !CommandQueue.isRunning && !Active("WinCelebrationDialogBox(Clone)"), "back to play");
			Assert.False(Active(overlay + "(Clone)"));
		}
	}

	[Fact]
	public void AFiveOfAKindOverlayTappedTwiceOpensItsCelebrationOnceSoItsXpIsGivenOnce()
	{
		Open("Roman");
		int[,] board = NoWin();
		for (int column = 0; column < 5; column++)
			board[1, column] = 8;
		Land(board);
		Spin();
		PastLevelUps(() => Active("FiveOfKind(Clone)"), "FiveOfKind");
		Click("FiveOfKindContinue");
		Click("FiveOfKindContinue");
		WaitForShown("WinCelebrationDialogBox(Clone)");
		double xp = EconomyManager.totalXp;
		Click("CelebrationCollect");
		EngineHost.Run(0.5f);
		Click("CelebrationCollect");
		Assert.Equal(xp + SlotMachineBase.winnedCoins, EconomyManager.totalXp);
		PastLevelUps(() => CommandQueue.queue.Count == 0 && !CommandQueue.isRunning && !Active("WinCelebrationDialogBox(Clone)"), "back to play");
	}

	[Fact]
	public void ABonusGameWonInFreeSpinsPaysIntoTheFreeSpinTotalAndReturnsToTheFreeSpins()
	{
		Open("Arabian");
		Land(Scatters(3));
		Spin();
		WaitForShown("ChooseAnimalDialogBox(Clone)");
		int[,] bonus = NoWin();
		for (int column = 0; column < 3; column++)
			bonus[0, column] = 100;
		Land(bonus);
		Click("StartFreeSpins");
		Click("StartBonus");
		Click("Lamp1");
		WaitForShown("BonusExit");
		float prize = float.Parse(Object.FindObjectOfType<LampGameAnimator>().scores[0].GetComponentInChildren<UILabel>(true).text);
		double coins = EconomyManager.totalCoins;
		Land(Enumerable.Repeat(NoWin(), 7).ToArray());
		Click("CollectBonus");
		Assert.Equal(prize, SlotMachineBase.FreeSpinWinnedCoins);
		Assert.Equal(coins + prize, EconomyManager.totalCoins);
		Assert.Equal(GameStatesTypes.FreeSpin, Machine.GameStates);
		WaitForShown("UpdatedFreeSpinOutroDialogBox(Clone)", 40f);
		Assert.Equal("in 8 FREE Spins", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Spins"));
		Assert.Equal(prize + "", Text("UpdatedFreeSpinOutroDialogBox(Clone)/Coins"));
	}

	/// <summary>The Roman math model as the machine loads it, set up on a controller of its own.</summary>
	static ControllerAbstract Roman()
	{
		EconomyManager.Initialize();
		GameController.ControllerInstance = SlotMachineFactory.CreateController(MachineType.Roman);
		GameController.ControllerInstance.SetMathModelNetwork(Resources.LoadAll<MathModelServerData>("Machines/1")[0]);
		BetHandler.betPerLine = 1;
		BetHandler.totalBet = 20;
		return GameController.ControllerInstance;
	}

	/// <summary>Sets the symbols on the board as a spin's draw does and reads them along the paylines.</summary>
	class Board : SpinOutcomeBase
	{
		public static int[,] Paylines(int[,] symbols)
		{
			spinOutcomeSymbols = symbols;
			return new Board().GetSpinOutcomePaylines(symbols);
		}
	}

	[Fact]
	public void FreeSpinsWonAreReadFromTheEndOfTheTableByScatterCount()
	{
		Roman();
		var payout = new PayoutCalculation(Machine.mathData, 0, MachineType.Roman);
		int[] won = Enumerable.Range(0, 6).Select(count =>
		{
			payout.CalculatePayout(1f, Board.Paylines(Scatters(count)));
			return SlotMachineBase.freeSpinWinnedCount;
		}).ToArray();
		Assert.Equal(new[] { 0, 0, 0, 10, 15, 20 }, won);
	}

	[Fact]
	public void EachRomanModeSetsItsSpinsMultiplierAndMathModelAndSavesThatModel()
	{
		ControllerAbstract roman = Roman();
		MethodInfo choose = typeof(RomanController).GetMethod("SetFreeSpinVariables", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (var (mode, spins, multiplier) in new[] { (1, 5, 4), (2, 10, 2), (3, 20, 1) })
		{
			choose.Invoke(roman, new object[] { mode });
			Assert.Equal((spins, multiplier), (SlotMachineBase.CurrentFreeSpins, SlotMachineBase.Multiplier));
			Assert.Same(roman.mathData[mode], SlotMachineBase.currentMathData);
			Assert.Equal(mode, EconomyManager.saveData.freeSpinMathModel);
			Assert.Equal((spins, multiplier), (EconomyManager.saveData.currentFreeSpins, EconomyManager.saveData.freeSpinMultiplier));
		}
	}

	[Fact]
	public void OpeningAMachineClearsTheFreeSpinCountsButKeepsTheSavedOnesForTheirMachine()
	{
		Roman();
		SlotMachineBase.CurrentFreeSpins = 7;
		SlotMachineBase.freeSpinCount = 10;
		SlotMachineBase.Multiplier = 2;
		SlotMachineBase.FreeSpinWinnedCoins = 30;
		SlotMachineBase.ResetStatics();
		Assert.Equal((0, 0, 1, 0f), (SlotMachineBase.CurrentFreeSpins, SlotMachineBase.freeSpinCount, SlotMachineBase.Multiplier, SlotMachineBase.FreeSpinWinnedCoins));
		SaveData saved = EconomyManager.saveData;
		Assert.Equal((7, 10, 2, 30f), (saved.currentFreeSpins, saved.totalFreeSpins, saved.freeSpinMultiplier, saved.freeSpinsWinnedCoins));
	}

	[Fact]
	public void TheCelebrationWeighsTheWinAsPaidWithTheFreeSpinMultiplierAgainstTheTotalBet()
	{
		Roman();
		var payout = new PayoutCalculation(Machine.mathData, 0, MachineType.Roman);
		int[,] board = NoWin();
		for (int column = 0; column < 4; column++)
			board[1, column] = 1;
		var tiers = new[] { 1, 4 }.Select(multiplier =>
		{
			SlotMachineBase.Multiplier = multiplier;
			payout.CalculatePayout(1f, Board.Paylines(board));
			WinTypeHandler.SetWinType();
			return SlotMachineBase.winCelebration;
		});
		// Four Caesars pay 150: seven and a half times the bet of 20, or thirty times it at x4.
		Assert.Equal(new[] { WinCelebration.FourOfaKind, WinCelebration.MegaWin }, tiers.ToArray());
	}
}
