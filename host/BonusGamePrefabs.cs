// The start: the bonus games' prefabs (minigame_<n>): each game's script with the views it looks up, its entry and
// exit dialogs, and its buttons wired as the prefab wires them to the game's handlers. Nothing is drawn.
using System.Linq;
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		/// <summary>The prefab of a bonus game by its script (HiLo, MatchCard, MatchTwo, Lamp, Roman, BallCatching).</summary>
		static GameObject BonusGamePrefab(string game)
		{
			GameObject root = new GameObject(game);
			switch (game)
			{
			case "HiLo":
				HiLoViews(root);
				break;
			case "MatchCard":
				MatchCardViews(root);
				break;
			case "MatchTwo":
				MatchTwoViews(root);
				break;
			case "Lamp":
				LampViews(root);
				break;
			case "Roman":
				RomanViews(root);
				break;
			case "BallCatching":
				BallCatchingViews(root);
				break;
			}
			return root;
		}

		/// <summary>A hidden dialog of a bonus game: its message and the button that calls method on the game.</summary>
		static GameObject BonusDialog(string name, GameObject root, string message, string button, MonoBehaviour game, string method)
		{
			GameObject dialog = Obj(name, root, false);
			Label("Message", dialog, message);
			Tap(button, dialog, game, method);
			return dialog;
		}

		static GameObject Entry(GameObject root, MonoBehaviour game, string method = "StartBonusGame")
		{
			return BonusDialog("BonusEntry", root, "BONUS GAME!", "StartBonus", game, method);
		}

		static GameObject Exit(GameObject root, MonoBehaviour game)
		{
			return BonusDialog("BonusExit", root, "YOU WON", "CollectBonus", game, "DeactiveGame");
		}

		/// <summary>Ten ladder steps (a base and a prize each), the numbers drawn and the Hi and Lo buttons.</summary>
		static void HiLoViews(GameObject root)
		{
			HiLo game = Add<HiLo>(root, "min", 1, "max", 9);
			GameObject ladder = Obj("Ladder", root);
			GameObject exit = Exit(root, game);
			game.anim = new HiLoAnimator
			{
				entryDialogBox = Entry(root, game, "HideEntryDialogBox"), exitDialogBox = exit, dialogWinLabel = Label("BonusWin", exit),
				prizes = Enumerable.Range(1, 10).Select(i => Obj("Step" + i, ladder)).ToArray(), arrow = Obj("Arrow", ladder, false),
				previousText = Label("PreviousText", ladder, "PREVIOUS").gameObject, previousNumLabel = Label("PreviousNumber", ladder),
				currentNumLabel = Label("CurrentNumber", ladder),
			};
			foreach (GameObject step in game.anim.prizes)
			{
				Sprite("Base", step);
				Label("Prize", step);
			}
			Tap("Hi", ladder, game, "Hi");
			Tap("Lo", ladder, game, "Lo");
		}

		/// <summary>Sixteen cards, each its card sprite and a hidden prize (base and amount).</summary>
		static void MatchCardViews(GameObject root)
		{
			MatchCard game = Add<MatchCard>(root);
			GameObject table = Obj("Cards", root);
			GameObject exit = Exit(root, game);
			game.anim = new MatchCardAnimator { entryDialogBox = Entry(root, game), exitDialogBox = exit, dialogWinLabel = Label("BonusWin", exit),
				cards = Enumerable.Range(1, 16).Select(i => Obj("Card" + i, table).transform).ToArray() };
			foreach (Transform card in game.anim.cards)
			{
				Sprite("CardSprite", card.gameObject, "Casino_BS_Card");
				GameObject prize = Obj("Prize", card.gameObject, false);
				Sprite("WinAmntBase", prize);
				Label("WinAmntLabel", prize);
			}
		}

		/// <summary>Nine items, each a base (the one tapped), a bottle, their shines and a hidden prize with its caption.</summary>
		static void MatchTwoViews(GameObject root)
		{
			MatchTwo game = Add<MatchTwo>(root);
			GameObject shelf = Obj("Items", root);
			GameObject exit = Exit(root, game);
			game.anim = new MatchTwoAnimator { entryDialogBox = Entry(root, game), exitDialogBox = exit, dialogWinLabel = Label("BonusWin", exit),
				items = Enumerable.Range(1, 9).Select(i => Obj("Item" + i, shelf).transform).ToArray() };
			foreach (Transform item in game.anim.items)
			{
				Sprite("Base", item.gameObject);
				Sprite("BaseShine", item.gameObject, "", false);
				Sprite("Perfume", item.gameObject);
				Sprite("PerfumeShine", item.gameObject, "", false);
				Label("Caption", Label("PrizeLabel", item.gameObject, "", false).gameObject);
			}
		}

		/// <summary>Five lamps (each sends SelectLamp), their hidden scores, and the lamp and genie animations as assets of their own.</summary>
		static void LampViews(GameObject root)
		{
			LampGameAnimator game = Add<LampGameAnimator>(root);
			GameObject content = Obj("Lamps", root, false);
			game.entryDialogBox = Entry(root, game);
			game.exitDialogBox = Exit(root, game);
			game.dialogWinLabel = Label("BonusWin", game.exitDialogBox);
			game.content = content;
			game.lamps = Enumerable.Range(1, 5).Select(i => Button("Lamp" + i, content, game, "SelectLamp")).ToArray();
			foreach (GameObject lamp in game.lamps)
				Add<SpriteRenderer>(lamp);
			game.scores = Enumerable.Range(1, 5).Select(i => Obj("Score" + i, content, false)).ToArray();
			foreach (GameObject score in game.scores)
			{
				Sprite("Base", score);
				Sprite("Glow", score);
				Label("Amount", score);
			}
			game.lampAnimationPrefab = new GameObject("LampAnimation");
			game.genieAnimationPrefab = new GameObject("GenieAnimation");
			Add<Animator>(Obj("Genie", game.genieAnimationPrefab));
		}

		/// <summary>Fifteen tiles, each with its hidden score (and its label) and shine; the misses and the win so far.</summary>
		static void RomanViews(GameObject root)
		{
			RomanBonus game = Add<RomanBonus>(root);
			GameObject tiles = Obj("Tiles", root);
			GameObject exit = Exit(root, game);
			game.anim = new RomanBonusAnimator { entryDialogBox = Entry(root, game), exitDialogBox = exit, dialogWinLabel = Label("BonusWin", exit),
				failLabel = Label("Misses", tiles, "0"), winLabel = Label("Win", tiles, "0"),
				items = Enumerable.Range(1, 15).Select(i => Add<UI2DSprite>(Obj("Tile" + i, tiles))).ToList() };
			foreach (UI2DSprite tile in game.anim.items)
			{
				Label("Label", Add<UI2DSprite>(Obj("Score", tile.gameObject, false)).gameObject);
				Add<UI2DSprite>(Obj("Shine", tile.gameObject, false));
			}
		}

		/// <summary>
		/// A board of 4 rows of 6 pegs named Dot<row><col> (the top row first), the 5 barrels under it with their planks,
		/// rays and bright barrels, the ball, and the camera taps are read through.
		/// </summary>
		static void BallCatchingViews(GameObject root)
		{
			BallCatching game = Add<BallCatching>(root, "numberOfBalls", 3, "numberOfRows", 4, "numberOfCols", 6, "startDotIndex", 2,
				"ballRadius", 70f, "ballCurvature", 0.5f, "finalBallCurvature", 0.52f, "perMoveDuration", 0.7f);
			GameObject board = Obj("Pegs", root);
			GameObject exit = Exit(root, game);
			game.anim = new BallCatchingAnimator { entryDialogBox = Entry(root, game), exitDialogBox = exit, dialogWinLabel = Label("BonusWin", exit),
				cam = Add<Camera>(Obj("BonusCamera", root)), obstacles = Obj("Obstacles", board), tapLabel = Label("TapToDrop", root, "TAP TO DROP A BALL").gameObject,
				ballsLabel = Label("Balls", board, "3"), WinLabel = Label("Win", board, "0"), ball = Obj("Ball", board),
				dots = Enumerable.Range(0, 24).Select(i => Place(Obj("Dot" + i / 6 + i % 6, board), i % 6 * 140f - 350f + i / 6 % 2 * 70f, 200f - i / 6 * 120f)).ToArray(),
				barrels = Enumerable.Range(0, 5).Select(i => Place(Obj("Barrel" + (i + 1), board), i * 140f - 280f, -320f)).ToArray(),
				plankLabels = Enumerable.Range(1, 5).Select(i => Label("Amount", Sprite("Plank" + i, board).gameObject)).ToArray(),
				rays = Enumerable.Range(1, 5).Select(i => Sprite("Ray" + i, board, "", false)).ToArray(),
				brightBarrels = Enumerable.Range(1, 5).Select(i => Sprite("BrightBarrel" + i, board, "", false)).ToArray() };
		}

		static Transform Place(GameObject go, float x, float y)
		{
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go.transform;
		}
	}
}
