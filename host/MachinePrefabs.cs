// The start: the prefabs a machine loads by name: its reel (Machines/<n>/reel_<n>) and bonus game (minigame_<n>), the
// in-game UI under the UI camera (Machines/Common/NGUI), the effects (Machines/Common/UI), the tutorial and the
// animated texts.
using System;
using System.Linq;
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		/// <summary>Symbols of each machine's reel: the regular ones as in its math, then scatter (99) and bonus (100).</summary>
		static readonly string[][] Symbols =
		{
			null,
			new[] { "Wild", "Caesar", "Gladiator", "Helmet", "Shield", "Ace", "King", "Queen", "Jack", "Scatter", "Bonus" },
			new[] { "Wild", "Captain", "Parrot", "Treasure", "Compass", "Ace", "King", "Queen", "Jack", "Ten", "Scatter", "Bonus" },
			new[] { "Wild", "Genie", "Lamp", "Carpet", "Palace", "Ace", "King", "Queen", "Jack", "Scatter", "Bonus" },
			new[] { "Wild", "Car", "Helmet", "Trophy", "Flag", "Ace", "King", "Queen", "Jack", "Scatter", "Bonus" },
			new[] { "Wild", "Pharaoh", "Cat", "Scarab", "Ankh", "Ace", "King", "Queen", "Jack", "Scatter", "Bonus" },
			null,
			new[] { "Wild", "Mermaid", "Dolphin", "Turtle", "Shell", "Ace", "King", "Queen", "Jack", "Scatter", "Bonus" },
			null, null,
			new[] { "Wild", "Dice", "Chip", "Cards", "Roulette", "Ace", "King", "Queen", "Jack", "Scatter", "Bonus", "Cash", "SplitDouble", "SplitTriple" },
			null, null, null, null, null,
			new[] { "Wild", "Ruby", "Emerald", "Sapphire", "Diamond", "Topaz", "Amethyst", "Scatter", "Bonus" },
		};

		/// <summary>
		/// Every name here has a matching "Machines/Common/NGUI/&lt;name&gt;" case in
		/// MachinePrefab; a name added without a case still appears in List but loads as null,
		/// because its four-part path fails the Machines/&lt;n&gt;/&lt;name&gt; check.
		/// </summary>
		static readonly string[] InGameUI = { "GamePlayTopUi", "BottomPanel", "BetDialogueBox", "LevelUpDialogbox", "MachineUnlock",
			"OutOfCoinsDialogbox", "PayTable" };

		/// <summary>
		/// The reel is 5 strips of 3 rows; 2 * Columns * Rows = 30 sets the symbol pool's limit in
		/// Reel.
		/// </summary>
		const int Columns = 5, Rows = 3;
		/// <summary>
		/// One spacing for everything on the reel: strip spacing, collider width, the spinner's
		/// gapX and gapY, and the paylines' symbolWidth, so changing it keeps them aligned.
		/// </summary>
		const float Gap = 2f;

		/// <summary>The prefab paths under a folder, for Resources.LoadAll.</summary>
		public static string[] List(string folder)
		{
			// Folder names are matched exactly, with no trailing slash; the NGUI folder lists the
			// seven in-game UI names followed by FeatureUI's names, each prefixed with the folder.
			if (folder == "Machines/Common/NGUI")
				return InGameUI.Concat(FeatureUI).Select(name => folder + "/" + name).ToArray();
			if (folder == "Machines/Common/UI")
				return new[] { folder + "/Stars" };
			int n;
			// Substring(9) drops the nine characters of "Machines/": "Machines/7" parses to 7, and
			// Symbols[7] is set, so the three paths are returned; "Machines/6" hits a null entry
			// and "Machines/7/x" fails to parse, so both fall through to the empty list.
			if (folder.StartsWith("Machines/") && int.TryParse(folder.Substring(9), out n) && n < Symbols.Length && Symbols[n] != null)
				return new[] { folder + "/reel_" + n, folder + "/minigame_" + n, folder + "/ChooseAnimalDialogBox" };
			// An empty array rather than null, so callers can enumerate any folder's result.
			return new string[0];
		}

		/// <summary>
		/// Returns null for any path it does not build, so Load's ?? chain moves on to the
		/// tournament and feature tables.
		/// </summary>
		static UnityEngine.Object MachinePrefab(string path)
		{
			switch (path)
			{
			case "Machines/Common/NGUI/GamePlayTopUi": return TopPanel();
			case "Machines/Common/NGUI/BottomPanel": return BottomPanel();
			case "Machines/Common/NGUI/BetDialogueBox": return BetDialog();
			case "Machines/Common/NGUI/LevelUpDialogbox": return LevelUpDialog();
			case "Machines/Common/NGUI/MachineUnlock": return UnlockDialog();
			case "Machines/Common/NGUI/OutOfCoinsDialogbox": return OutOfCoinsDialog();
			case "Machines/Common/NGUI/PayTable": return PayTablePages();
			case "Machines/Common/UI/Stars": return Stars();
			case "Tutorial": return TutorialSteps();
			// The one prefab built inline: a bare object carrying a UILabel and an AnimatedText,
			// with no children.
			case "AnimatedText/AnimatedText":
				GameObject text = new GameObject("AnimatedText");
				Add<UILabel>(text);
				Add<AnimatedText>(text);
				return text;
			}
			string[] parts = path.Split('/');
			int n;
			// A machine path must split into exactly three parts, Machines/<n>/<name>, with n
			// naming a non-null Symbols entry: "Machines/3/reel_3" builds Reel(3), while
			// "Machines/6/reel_6" returns null.
			if (parts.Length != 3 || parts[0] != "Machines" || !int.TryParse(parts[1], out n) || n >= Symbols.Length || Symbols[n] == null)
				return null;
			if (parts[2] == "reel_" + n)
				return Reel(n);
			// The name must carry the same number as the folder, so "Machines/3/reel_4" and
			// "Machines/3/minigame_4" both return null.
			return parts[2] == "minigame_" + n ? BonusGame(n) : null;
		}

		/// <summary>The machine loading screen: the machine's title and a tip, over the scene change to GamePlay.</summary>
		static void LoadingScreen(GameObject camera)
		{
			GameObject screen = Obj("LoadingScreen", camera);
			// The component gets the title sprite and the tip label, both children of the screen
			// object built under the given camera.
			Add<LoadingScreen>(screen, "machineSprite", Sprite("MachineTitle", screen), "label", Label("Tip", screen));
		}

		/// <summary>The reel: its camera (the spinning reels, the paylines), the strips Reel1..Reel5 with the colliders a tap
		/// stops, the pool of outcome symbols and the expanding wilds.</summary>
		static GameObject Reel(int machine)
		{
			GameObject reel = new GameObject("reel_" + machine);
			GameObject container = Obj("ReelContainer", reel);
			for (int i = 0; i < Columns; i++)
			{
				GameObject strip = Obj("Reel" + (i + 1), container);
				// Columns / 2 is integer division (2), so the strips sit at x = -4, -2, 0, 2, 4
				// with Gap 2, centred on the middle strip.
				strip.transform.localPosition = new Vector3((i - Columns / 2) * Gap, 0, 0);
				// Each collider is one Gap wide and covers all three rows, 2 by 6, so a tap
				// anywhere on a strip hits it.
				Add<BoxCollider>(strip).size = new Vector3(Gap, Rows * Gap, 1);
			}
			// The expanding-wild holder starts with an empty showingExpanding array; its one wild
			// per column is filled in on the next line, which needs wilds.gameObject as their
			// parent.
			ExpandingWildAdditions wilds = Add<ExpandingWildAdditions>(Obj("ExpandingWilds", reel), "showingExpanding", new bool[0]);
			// Creates ExpandingWild1 to ExpandingWild5, one per column, each as a Symbol so it has
			// the SymbolScript that is stored.
			wilds.expandingWilds = Enumerable.Range(1, Columns).Select(i => Symbol("ExpandingWild" + i, wilds.gameObject).GetComponent<SymbolScript>()).ToArray();
			// The pool refers to the wilds, so they must exist before it is added.
			Add<PoolManager>(Obj("SymbolPool", reel), "maxLimit", 2 * Columns * Rows, "expandingWildAdditions", wilds);

			GameObject camera = Obj("ReelCamera", reel);
			Camera cam = Add<Camera>(camera);
			// One parentless symbol per name in Symbols order, so an index into symbolPrefabs is
			// an index into the machine's symbol list; symbolCount is that length, for example 14
			// for machine 10 with its cash and split symbols.
			Add<ReelSpinningManager>(camera, "symbolPrefabs", Array.ConvertAll(Symbols[machine], name => Symbol(name)),
				"xpSymbolPrefab", Symbol("XpSymbol"), "symbolCount", Symbols[machine].Length, "gapX", Gap, "gapY", Gap, "scale", 1f);
			// Five payline boxes, PaylineBox1 to PaylineBox5 and one per column, built hidden
			// under the camera; both materials come from shaders found by name.
			Add<PaylineGeneration>(camera, "cam", cam,
				"boxSprites", Enumerable.Range(1, Columns).Select(i => Sprite("PaylineBox" + i, camera, "PaylineBox", false).gameObject).ToArray(),
				"lineMat", new Material(Shader.Find("Payline")), "boxMat", new Material(Shader.Find("PaylineBox")), "lineWidthConstant", 4f,
				"lineWidthCurve", AnimationCurve.Linear(0, 1, 1, 1), "hueCurve", AnimationCurve.Linear(0, 0, 1, 1), "symbolWidth", Gap);
			// Per-machine additions are made only after the strips, pool and camera exist.
			ReelFeatures(reel, machine);
			return reel;
		}

		/// <summary>A symbol: its script and the animator its win, scatter and wild animations play on.</summary>
		static GameObject Symbol(string name, GameObject parent = null)
		{
			// Without a parent the symbol is its own root object, as the prefab entries in
			// symbolPrefabs and the XP symbol are.
			GameObject symbol = parent == null ? new GameObject(name) : Obj(name, parent);
			Add<Animator>(symbol);
			Add<SymbolScript>(symbol);
			return symbol;
		}

		/// <summary>The machine's bonus game, loaded with the machine (the game itself is played through its own views).</summary>
		static GameObject BonusGame(int machine)
		{
			// Reached only for machines with symbols (1, 2, 3, 4, 5, 7, 10 and 16); of these only
			// 3 falls to the Lamp default, while 4 and 10 share HiLo and 5 and 16 share MatchCard.
			GameObject game = BonusGamePrefab(machine switch
			{
				1 => "Roman", 2 => "BallCatching", 4 or 10 => "HiLo", 5 or 16 => "MatchCard", 7 => "MatchTwo", _ => "Lamp",
			});
			// Renamed so the object is named after the requested path, whatever name the shared
			// template carries.
			game.name = "minigame_" + machine;
			return game;
		}

		static GameObject TopPanel()
		{
			GameObject top = new GameObject("GamePlayTopUi");
			UILabel coins = Label("TotalCoins", top);
			// The total-coins label gets a number tween, and the same label is handed to the UI as
			// its coin label.
			Add<UILabelNumberTween>(coins.gameObject);
			GamePlayTopUi ui = Add<GamePlayTopUi>(top, "TotalWinnedCoinsLabel", coins, "LevelNoLabel", Label("Level", top),
				"CurrentXp", Label("CurrentXp", top), "NextLevelXp", Label("NextLevelXp", top), "RequiredXp", Label("RequiredXp", top),
				"StarProgressBar", Sprite("XpBar", top, "XpBar"));
			Tap("LobbyButton", top, ui, "LobbyButton");
			Tap("BuyCoinsButton", top, ui, "InAppPurchase");
			return top;
		}

		static GameObject BottomPanel()
		{
			GameObject bottom = new GameObject("BottomPanel");
			// Hidden until free spins; the multiplier and count labels sit under it, so they show
			// and hide with it.
			GameObject freeSpins = Obj("FreeSpinsLeft", bottom, false);
			BottomPanelScript panel = Add<BottomPanelScript>(bottom, "WinningCoinsLabelText", Label("Win", bottom), "BetLabel", Label("BetPerLine", bottom),
				"PayLineNoLabel", Label("Paylines", bottom), "TotalBetLabel", Label("TotalBet", bottom),
				"MultiplierLabel", Label("Multiplier", freeSpins), "FreeSpinLeftLabelInTween", Label("Count", freeSpins), "freeSpinLeft", freeSpins,
				"ReelBonus", Add<TweenAlpha>(Obj("ReelBonus", bottom, false)), "EarnCoinsButton", Obj("EarnCoinsButton", bottom, false),
				"RightAnchorObj", Add<UIAnchor>(Obj("RightAnchor", bottom)));
			Tap("BetDownButton", bottom, panel, "BetDecrease");
			Tap("BetUpButton", bottom, panel, "BetIncrease");
			Tap("PayTableButton", bottom, panel, "ActivePayTable");
			GameObject spin = Obj("SpinButton", bottom);
			// Closed as in the scene: scaled to nothing until a long press on SPIN plays their tween forward.
			GameObject counts = Obj("AutoSpinCounts", bottom);
			counts.transform.localScale = Vector3.zero;
			TweenScale countsTween = Add<TweenScale>(counts, "from", Vector3.zero);
			countsTween.enabled = false;
			ButtonLongPressScript press = Add<ButtonLongPressScript>(spin, "SpinCountTween", countsTween,
				"ButtonLabelText", Label("Label", spin, "SPIN"), "TaglineLabelText", Label("Tagline", spin, "Hold For\nAuto Spin"));
			// One button per auto-spin count, each named by its number, for example "25", and each
			// calling SelectSpinNo on the long-press script.
			foreach (int count in new[] { 10, 25, 50, 100, 200 })
				Button(count.ToString(), counts, press, "SelectSpinNo");
			FreeSpinPanel(bottom);
			return bottom;
		}

		static GameObject BetDialog()
		{
			GameObject dialog = new GameObject("BetDialogueBox");
			Add<BetDialogueBox>(dialog, "dimondLabel", Label("XpPerSpin", dialog), "plusIcon", Obj("Plus", dialog), "minusIcon", Obj("Minus", dialog));
			return dialog;
		}

		/// <summary>A dialog with a fading backdrop and scaling contents, as the dialogs' tweens expect.</summary>
		static GameObject Dialog(string name, out GameObject transparent, out GameObject contents)
		{
			// The backdrop and contents are handed back so each dialog can put them into its own
			// component's fields; titles and buttons go under contents, so they scale with it.
			GameObject dialog = new GameObject(name);
			transparent = Obj("Transparent", dialog);
			Add<TweenAlpha>(transparent);
			contents = Obj("Contents", dialog);
			Add<TweenScale>(contents);
			return dialog;
		}

		static GameObject LevelUpDialog()
		{
			GameObject transparent, contents;
			GameObject dialog = Dialog("LevelUpDialogbox", out transparent, out contents);
			Label("Title", contents, "LEVEL UP!");
			LevelUpDialogbox box = Add<LevelUpDialogbox>(dialog, "Transparent", transparent, "LevelUnlockContents", contents,
				"NextLevelText", Label("Level", contents), "RewardAmountLabel", Label("Reward", contents), "CollectCoinPFX", Obj("CollectCoinPFX", dialog, false));
			Tap("CollectButton", contents, box, "Deactive");
			return dialog;
		}

		static GameObject UnlockDialog()
		{
			GameObject transparent, contents;
			GameObject dialog = Dialog("MachineUnlock", out transparent, out contents);
			Label("Title", contents, "NEW MACHINE UNLOCKED!");
			MachineUnlock unlock = Add<MachineUnlock>(dialog, "transparentSprite", transparent, "gameContents", contents,
				"machineSprite", Sprite("Machine", contents));
			Button("PlayButton", contents, unlock);
			Button("CloseButton", contents, unlock);
			return dialog;
		}

		static GameObject OutOfCoinsDialog()
		{
			GameObject transparent, contents;
			GameObject dialog = Dialog("OutOfCoinsDialogbox", out transparent, out contents);
			OutOfCoinsDialogbox box = Add<OutOfCoinsDialogbox>(dialog, "Transparent", transparent, "OutOfCoinContents", contents,
				"titleLabel", Label("Title", contents), "coinsLabel", Label("Coins", contents));
			Tap("BuyButton", contents, box, "ActiveInAppPurchase");
			Tap("CloseButton", contents, box, "DeactiveOutOfCoinsDialogbox");
			return dialog;
		}

		static GameObject PayTablePages()
		{
			GameObject dialog = new GameObject("PayTable");
			GameObject pages = Obj("Pages", dialog);
			UILabel heading = Label("Heading", dialog);
			Add<TweenAlpha>(heading.gameObject);
			PayTable table = Add<PayTable>(dialog, "Heading", heading, "UICenterOnChildRef", Add<UICenterOnChild>(pages),
				"AllScreens", new[] { "1_Symbols", "2_Paylines", "3_Free_Spins", "4_Bonus_Game" }.Select(page => Obj(page, pages)).ToList());
			// Tap returns the button's object, which the table keeps for its shift buttons.
			table.LeftShiftButton = Tap("LeftButton", dialog, table, "ClickOnLeftShiftButton");
			table.RightShiftButton = Tap("RightButton", dialog, table, "ClickOnRightShiftButton");
			Tap("CloseButton", dialog, table, "Deactivate");
			return dialog;
		}

		/// <summary>The stars that fly from an XP symbol or the spin button to the XP bar.</summary>
		static GameObject Stars()
		{
			GameObject stars = new GameObject("Stars");
			Add<StarAwardManager>(stars);
			for (int i = 1; i <= 3; i++)
				Add<StarPathAnimator>(Obj("Star" + i, stars, false), "animationTime", 1f, "speed", 1f);
			return stars;
		}

		/// <summary>
		/// One tutorial step per text, in this order; the step objects are named Step1 to Step12.
		/// </summary>
		static readonly string[] TutorialTexts =
		{
			"Welcome! Let's learn how to play.", "Your total bet is the bet per line times the paylines.",
			"Symbols matched from the left on a payline win coins.", "Tap SPIN to spin the reels.",
			"Wins are paid into your coins.", "Every spin fills your XP bar.", "A full XP bar levels you up, with bonus coins and new machines.",
			"Change your bet with + and -.", "Buy coins or go back to the lobby up here.", "The pay table shows what each symbol pays.",
			"Three scatters or more win free spins.", "Three bonus symbols or more start the bonus game. Good luck!",
		};

		static GameObject TutorialSteps()
		{
			GameObject tutorial = new GameObject("Tutorial");
			// Only Step1 is built active; the others start hidden.
			GameObject[] steps = TutorialTexts.Select((text, i) => Label("Step" + (i + 1), tutorial, text, i == 0).gameObject).ToArray();
			// The upper buttons start shown and the lower ones hidden; the labels mirroring the
			// top and bottom panels sit under each.
			GameObject upper = Obj("UpperButtons", tutorial), lower = Obj("LowerButtons", tutorial, false);
			GameObject next = Obj("NextButton", tutorial);
			// LevelNoLabel and StarProgressBar take arrays, so each holds its single label or
			// sprite in a one-element array.
			Tutorial script = Add<Tutorial>(tutorial, "TutorialObjects", steps, "NextButton_Object", next, "NextLabel", Label("Label", next, "NEXT"),
				"UpperButtons", upper, "LowerButtons", lower, "TotalWinnedCoinsLabel", Label("TotalCoins", upper),
				"WinningCoinsLabelText", Label("Win", lower), "BetLabel", Label("BetPerLine", lower), "TotalBetLabel", Label("TotalBet", lower),
				"PayLineNoLabel", Label("Paylines", lower), "LevelNoLabel", new[] { Label("Level", lower) },
				"StarProgressBar", new[] { Sprite("XpBar", lower, "XpBar") }, "TransparentBg", Sprite("TransparentBg", tutorial));
			// The next button's object has to exist before the script, which stores it, and the
			// delegate needs the script, so the button is wired here after the script is added.
			Add<UIButton>(next).onClick.Add(new EventDelegate(script, "NextButton"));
			Tap("TutorialSpinButton", tutorial, script, "ClickOneTime");
			Tap("SkipButton", tutorial, script, "DestroyTutorial");
			return tutorial;
		}
	}
}
