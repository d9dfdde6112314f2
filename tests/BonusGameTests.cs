using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Network.Data;
using SlotHost;
using UnityEngine;
using Xunit;

/// <summary>
/// The six bonus games, each started by a spin that lands three or more bonus symbols, played by taps and paid
/// back into the coins; then the weighted draws and tables they rest on.
/// </summary>
public class BonusGameTests : GameTest
{
	double coins;
	float unit;

	/// <summary>The game's static events and downloads as a new process has them: earlier tests leave controllers subscribed.</summary>
	public BonusGameTests()
	{
		foreach (FieldInfo field in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(System.Delegate).IsAssignableFrom(f.FieldType)))
			field.SetValue(null, null);
		GameController.downloaders.Clear();
		SlotNetwork.FilePath.versioncontrolpath = SlotNetwork.FilePath.persistentpath = Application.persistentDataPath + "/";
	}

	/// <summary>
	/// Logs in as a guest who has seen the tutorial (on a new run of the program when told) and opens the machine from its
	/// tile, downloading it first when online.
	/// </summary>
	void Open(MachineType machine, bool restart = false)
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		if (restart)
			Restart();
		else
			Start();
		EconomyManager.UnLockMachine(machine);
		Click("LaterButton");
		WaitForScene("Lobby");
		Click(machine.ToString());
		if (machine > MachineType.Pirate && !MachineDownLoader.IsMachineDownloaded((int)machine))
		{
			WaitFor(() => MachineDownLoader.IsMachineDownloaded((int)machine) && GameController.downloaders.Count == 0, "machine downloaded", 15f);
			Click(machine.ToString());
		}
		WaitFor(() => Application.loadedLevelName == "GamePlay" && !GameController.isShowingLoadingScreen
			&& GameController.ControllerInstance.spinStates == SpinStatesTypes.Idle, "machine ready:\n" + GameHost.Show(), 20f);
		Time.timeScale = 10f;
	}

	/// <summary>
	/// Spins on reels of one card symbol each with a bonus symbol in every third cell (the reel setup never deals two in a
	/// window), as a math model of only those symbols would, until three or more land and the bonus game's entry shows;
	/// then starts it. The game pays its table's values times the bet and the multiplier (1, 5, 10 for 3, 4, 5 symbols).
	/// </summary>
	void SpinBonus()
	{
		MathModelServerData.MathData model = GameController.ControllerInstance.mathData[0];
		int[,] normal = model.normalSymbol.value, special = model.specialSymbol.value;
		for (int reel = 0; reel < normal.GetLength(1); reel++)
		{
			int cells = Enumerable.Range(0, normal.GetLength(0)).Sum(s => normal[s, reel]) + Enumerable.Range(0, special.GetLength(0)).Sum(s => special[s, reel]);
			for (int s = 0; s < normal.GetLength(0); s++)
				normal[s, reel] = s == 5 + reel % 4 ? cells - cells / 3 : 0;
			for (int s = 0; s < special.GetLength(0); s++)
				special[s, reel] = s == 1 ? cells / 3 : 0;
		}
		do
		{
			WaitFor(() => GameController.ControllerInstance.spinStates == SpinStatesTypes.Idle, "ready to spin");
			Click("SpinButton");
		}
		while (!EngineHost.RunUntil(() => GameObject.Find("StartBonus") != null, 8f));
		unit = BetHandler.totalBet * new[] { 0, 0, 0, 1, 5, 10 }[PayoutCalculation.currentBonusCount];
		Click("StartBonus");
		coins = EconomyManager.totalCoins;
	}

	/// <summary>Collects the win and checks it was paid into the coins once, and saved.</summary>
	void CollectAndCheckPaid(float win)
	{
		WaitFor(() => GameObject.Find("CollectBonus") != null, "exit dialog:\n" + GameHost.Show(), 15f);
		Assert.Equal(win + "", Text("BonusWin"));
		Click("CollectBonus");
		EngineHost.Run(1f);
		coins += win;
		Assert.Equal(coins, EconomyManager.totalCoins);
		EconomyManager.Initialize();
		Assert.Equal(coins, EconomyManager.totalCoins);
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	/// <summary>Serves the online machine's files as the server stand-in has them, but with the bonus game's table given.</summary>
	void Serve(int machine, string table)
	{
		string folder = Path.Combine(Folder, "machines", machine + "");
		Directory.CreateDirectory(folder);
		foreach (string file in Directory.GetFiles(Path.Combine(Server.MachinesFolder, machine + "")))
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
		File.WriteAllText(Path.Combine(folder, "Mini" + machine + "_v1.txt"), table);
		Server.MachinesFolder = Path.GetDirectoryName(folder);
	}

	static T Game<T>() where T : MonoBehaviour { return Object.FindObjectOfType<T>(); }

	[Fact]
	public void HiLoClimbsTheLadderForThePlannedStepsAndPaysTheStepReached()
	{
		Open(MachineType.Racing);
		SpinBonus();
		string[] factors = File.ReadAllLines(Path.Combine(Server.MachinesFolder, "4", "Mini4_v1.txt"))[1].Split('\t');
		for (int step = 1; step <= 10; step++)
			Assert.Equal(float.Parse(factors[step - 1]) * unit + "", Text("Step" + step + "/Prize"));
		HiLo hiLo = Game<HiLo>();
		while (GameObject.Find("BonusExit") == null)
		{
			GameHost.Click(int.Parse(Text("CurrentNumber")) <= 5 ? "Hi" : "Lo");
			WaitFor(() => !hiLo.anim.inTransition || GameObject.Find("BonusExit") != null, "guess shown", 10f);
		}
		Assert.Equal(hiLo.totalWinTimes, hiLo.winTimes);
		CollectAndCheckPaid(float.Parse(Text("Step" + hiLo.totalWinTimes + "/Prize")));
	}

	[Fact]
	public void MatchCardTurnsCardsUntilFourOfAKindAndPaysThatPrize()
	{
		Open(MachineType.Egyptian);
		SpinBonus();
		MatchCard game = Game<MatchCard>();
		for (int card = 1; GameObject.Find("BonusExit") == null; card++)
		{
			Click("Card" + card + "/CardSprite");
			WaitFor(() => !game.anim.inTransition, "card turned");
			EngineHost.Run(0.2f);
		}
		int prize = game.cardPrize.Last();
		Assert.Equal(4, game.cardPrize.Count(p => p == prize));
		Assert.Equal(game.cardPrize.Length, GameObject.FindObjectsOfType<UILabel>().Count(l => l.name == "WinAmntLabel"));
		CollectAndCheckPaid(prize * unit);
	}

	[Fact]
	public void MatchTwoTopPrizeOpensTheHigherRoundAndTheNextBonusStartsCovered()
	{
		// The machine's table wins the lower round's top prize (5) every time.
		Serve(7, "1\t0\n2\t0\n3\t0\n4\t0\n5\t1.00\n6\t0.2\n7\t0.2\n8\t0.2\n9\t0.2\n10\t0.2\n");
		Open(MachineType.Underwater);
		SpinBonus();
		MatchTwo game = Game<MatchTwo>();
		Transform items = GameObject.Find("Items").transform;
		var shown = new List<string>();
		while (GameObject.Find("BonusExit") == null)
		{
			Transform item = Enumerable.Range(0, items.childCount).Select(items.GetChild).First(i => !i.Find("PrizeLabel").gameObject.activeSelf);
			Click(item.name + "/Base");
			WaitFor(() => !game.anim.inTransition, "item uncovered");
			shown.Add(item.Find("PrizeLabel").GetComponent<UILabel>().text);
			EngineHost.Run(0.2f);
		}
		Assert.Contains("HIGHER", shown);
		string higher = shown.Last();
		Assert.Equal(2, shown.SkipWhile(s => s != "HIGHER").Count(s => s == higher));
		CollectAndCheckPaid(5 * unit + float.Parse(higher));

		SpinBonus();
		Assert.Null(GameObject.Find("PrizeLabel"));
		Assert.All(GameObject.FindObjectsOfType<UISprite>().Where(s => s.name == "Perfume"), s => Assert.Equal(1f, s.alpha));
	}

	[Fact]
	public void LampPaysThePrizeDrawnForTheChosenLampAndShowsTheOthers()
	{
		Open(MachineType.Arabian);
		SpinBonus();
		Click("Lamp3");
		WaitFor(() => GameObject.Find("BonusExit") != null, "exit dialog", 10f);
		float[] shown = Game<LampGameAnimator>().scores.Select(score => float.Parse(score.GetComponentInChildren<UILabel>(true).text)).ToArray();
		string[] prizes = File.ReadAllLines(Path.Combine(Server.MachinesFolder, "3", "Mini3_v1.txt"))[1].Split('\t');
		Assert.Equal(prizes.Select(p => float.Parse(p) * unit), shown.OrderBy(s => s));
		CollectAndCheckPaid(shown[2]);
	}

	/// <summary>Gives the engine's draws of one to a hundred their top value, a hundred; other draws stay random.</summary>
	class TopPercent : System.Random
	{
		public override int Next(int min, int max) { return max == 101 ? 100 : base.Next(min, max); }
	}

	[Fact]
	public void LampChancesWhoseFloatTotalEndsJustUnderOneGiveTheTopDrawTheLastPrize()
	{
		Serve(3, "0.01\t0.01\t0.01\t0.52\t0.45\n6\t9\t12\t15\t30\n");
		Open(MachineType.Arabian);
		SpinBonus();
		FieldInfo draws = typeof(Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static);
		object own = draws.GetValue(null);
		draws.SetValue(null, new TopPercent());
		try { Click("Lamp3"); }
		finally { draws.SetValue(null, own); }
		CollectAndCheckPaid(30 * unit);
	}

	[Fact]
	public void ACollectedBonusIsNotPlayedAgainOnTheNextVisit()
	{
		Open(MachineType.Arabian);
		SpinBonus();
		Click("Lamp1");
		WaitFor(() => GameObject.Find("BonusExit") != null, "exit dialog", 10f);
		CollectAndCheckPaid(float.Parse(Game<LampGameAnimator>().scores[0].GetComponentInChildren<UILabel>(true).text));
		Open(MachineType.Arabian, true);
		EngineHost.Run(1f);
		Assert.Null(GameObject.Find("BonusEntryDialogbox(Clone)"));
		Assert.Null(GameObject.Find("StartBonus"));
		Assert.Equal(coins, EconomyManager.totalCoins);
	}

	[Fact]
	public void RomanTilesPayEachPrizeUntilTheThirdMissAndTheNextRoundDrawsAfresh()
	{
		Open(MachineType.Roman);
		for (int round = 0; round < 2; round++)
		{
			SpinBonus();
			RomanBonus game = Game<RomanBonus>();
			float total = game.sequence.Sum();
			for (int tile = 1; !game.anim.isFinished; tile++)
				Click("Tile" + tile);
			Assert.Equal("3", Text("Misses"));
			// The next round draws its total with the top draw of the thousand: the table's last row, 27.
			DrawWith(game, new EveryDraw(999));
			CollectAndCheckPaid(total * unit);
			Assert.Equal(27f, game.sequence.Sum());
		}
	}

	[Fact]
	public void BallCatchingDropsABallPerTapAndPaysTheBarrelsAsTheirPlanksShowUntilTheBallsRunOut()
	{
		// The offline machine's files, with a table of other multipliers than the planks' usual 4, 1, 7.
		string resources = EngineHost.ResourcesRoot;
		EngineHost.ResourcesRoot = Path.Combine(Folder, "Resources");
		try
		{
			string machine = Path.Combine(EngineHost.ResourcesRoot, "Machines", "2");
			Directory.CreateDirectory(machine);
			foreach (string file in Directory.GetFiles(Path.Combine(resources, "Machines", "2")))
				File.Copy(file, Path.Combine(machine, Path.GetFileName(file)));
			File.WriteAllText(Path.Combine(machine, "BonusGame.txt"), "0.20\t0.49\t0.31\n10\t5\t2\n");
			Open(MachineType.Pirate);
		}
		finally { EngineHost.ResourcesRoot = resources; }
		SpinBonus();
		BallCatching game = Game<BallCatching>();
		var wins = new List<float>();
		while (game.NumberOfBalls > 0)
		{
			float before = game.FinalAmount;
			Click("Pegs");
			WaitFor(() => game.FinalAmount != before, "ball in a barrel");
			wins.Add(game.FinalAmount - before);
			int lit = System.Array.FindIndex(game.anim.rays, ray => ray.gameObject.activeSelf);
			Assert.Equal(string.Format("{0:n0}", wins.Last()), game.anim.plankLabels[lit].text);
			WaitFor(() => game.anim.rays.All(ray => !ray.gameObject.activeSelf), "barrel lit");
		}
		Assert.Equal(3, wins.Count);
		Assert.All(wins, win => Assert.Contains(win / unit, new[] { 10f, 5f, 2f }));
		CollectAndCheckPaid(wins.Sum());
	}

	/// <summary>Draws min, min+1, ... in turn (from a given offset), so a range's width of draws makes each value once.</summary>
	class EveryDraw : System.Random
	{
		int next;
		public EveryDraw(int first = 0) { next = first; }
		public override int Next(int min, int max) { return min + next++ % (max - min); }
	}

	static void DrawWith(object game, System.Random draws)
	{
		game.GetType().GetField("rand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, draws);
	}

	/// <summary>A game's script on an object never shown, for its table and draws alone.</summary>
	static T Inactive<T>() where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void RomanTotalsTakeTheirShareOfTheThousandDrawsTheTopDrawIncluded()
	{
		string table = Resources.Load<TextAsset>("Machines/1/BonusGame").text;
		RomanBonus roman = Inactive<RomanBonus>();
		DrawWith(roman, new EveryDraw());
		var totals = new Dictionary<float, int>();
		for (int draw = 0; draw < 1000; draw++)
		{
			roman.Load_GameData(table);
			float total = roman.sequence.Sum();
			totals[total] = totals.GetValueOrDefault(total) + 1;
		}
		var shares = table.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(row => row.Split('\t'))
			.ToDictionary(row => float.Parse(row[1]), row => (int)System.Math.Round(float.Parse(row[0]) * 1000));
		Assert.Equal(shares.OrderBy(s => s.Key), totals.OrderBy(t => t.Key));
	}

	static Dictionary<int, T> Table<T>(object game)
	{
		return (Dictionary<int, T>)game.GetType().GetField("mathModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
	}

	[Fact]
	public void TheTablesReadTheirDotDecimalsOnADeviceWhoseCultureWritesACommaDecimal()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			HiLo hiLo = Inactive<HiLo>();
			hiLo.Load_GameData(File.ReadAllText(Path.Combine(Server.MachinesFolder, "4", "Mini4_v1.txt")));
			Assert.Equal(new[] { 0f, 0f, 0.05f, 0.07f, 0.23f, 0.25f, 0.2f, 0.1f, 0.05f, 0.05f }, Table<float[]>(hiLo).Values.Select(v => v[1]));
			BallCatching balls = Inactive<BallCatching>();
			balls.Load_GameData(Resources.Load<TextAsset>("Machines/2/BonusGame").text);
			Assert.Equal(new[] { 0.20f, 0.49f, 0.31f }, Table<float>(balls).Values);
			// The top draw of the thousand takes the Roman table's last row, 27.
			RomanBonus roman = Inactive<RomanBonus>();
			DrawWith(roman, new EveryDraw(999));
			roman.Load_GameData(Resources.Load<TextAsset>("Machines/1/BonusGame").text);
			Assert.Equal(27f, roman.sequence.Sum());
			LampGameAnimator lamp = Inactive<LampGameAnimator>();
			lamp.Load_GameData(File.ReadAllText(Path.Combine(Server.MachinesFolder, "3", "Mini3_v1.txt")));
			Assert.Equal(new[] { 0.25f, 0.2f, 0.3f, 0.1f, 0.15f }, Table<float>(lamp).Values);
			MatchTwo two = Inactive<MatchTwo>();
			two.Load_GameData(File.ReadAllText(Path.Combine(Server.MachinesFolder, "7", "Mini7_v1.txt")));
			Assert.Equal(0.2f, ((Dictionary<int, float>)typeof(MatchTwo).GetField("mathModelLower", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(two))[1]);
			MatchCard card = Inactive<MatchCard>();
			card.Load_GameData(File.ReadAllText(Path.Combine(Server.MachinesFolder, "5", "Mini5_v1.txt")));
			Assert.Equal(0.25f, ((List<KeyValueObject>)typeof(MatchCard).GetField("RoundOneList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(card))[0].Probability);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void MatchCardPrizesAndCardCountsTakeTheirShareOfTheHundredDraws()
	{
		MatchCard game = Inactive<MatchCard>();
		game.Load_GameData(File.ReadAllText(Path.Combine(Server.MachinesFolder, "5", "Mini5_v1.txt")));
		foreach (string list in new[] { "RoundOneList", "RoundTwoList" })
		{
			var odds = (List<KeyValueObject>)typeof(MatchCard).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
			var draws = new EveryDraw();
			var counts = Enumerable.Range(0, 100).Select(i => game.CalculateProbability(odds, draws)).GroupBy(v => v).ToDictionary(g => g.Key, g => g.Count());
			Assert.Equal(odds.ToDictionary(o => o.Bonus, o => (int)System.Math.Round(o.Probability * 100)).OrderBy(o => o.Key), counts.OrderBy(c => c.Key));
		}
	}
}
