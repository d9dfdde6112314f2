// The start: the tournament and jackpot objects of the scene and prefab tables: the in-game tournament panel and the
// jackpot amounts (GamePlay), the jackpot winner popups and the live tournament list (Lobby), the tournament result
// popup that lives through every scene (DontDestroyOnLoad), and the prize row the tournament panel adds to its list.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class SceneTable
	{
		/// <summary>The tournament and jackpot objects of that scene ("GamePlay", "Lobby" or the "DontDestroyOnLoad" prefab) under parent.</summary>
		public static void TournamentObjects(GameObject parent, string scene)
		{
			switch (scene)
			{
			case "GamePlay":
				TournamentPanel(parent);
				InGameJackpots(parent);
				break;
			case "Lobby":
				JackpotWinners(parent);
				GameObject live = Obj("LiveTournament", parent);
				GameObject view = Obj("LiveTournamentView", live);
				Add<LiveTournamentView>(view, "_listParent", view.transform);
				Add<LiveTournamentMediator>(live, "_viewObject", view);
				break;
			case "DontDestroyOnLoad":
				TournamentResult(parent);
				break;
			}
		}

		/// <summary>
		/// TournamentHandler's panel: the countdown to the start, the tournament (entry bar, own rows, pot, players),
		/// the "more" views (prizes, top three) and the no-connection screen with sign-in and connect.
		/// </summary>
		static void TournamentPanel(GameObject parent)
		{
			GameObject panel = Obj("TournamentPanel", parent);
			GameObject start = Obj("TournamentStartScreen", panel, false);
			Label("StartsInTitle", start, "Tournament starts in");
			GameObject into = Obj("IntoTournamentScreen", panel, false);
			Label("EndsInTitle", into, "Tournament ends in");
			GameObject spinToEnter = Obj("SpinToEnter", into);
			Label("SpinToEnterTitle", spinToEnter, "Spin to enter");
			GameObject score = Obj("UserScoreContents", into, false);
			var neighbours = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// Children as TournamentHandler reads them: picture, rank, points, the row's base sprite.
				neighbours[i] = Obj("UserRank" + (i + 1), score, false);
				Add<UITexture>(Obj("Picture", neighbours[i]));
				Label("Rank", neighbours[i]);
				Label("Points", neighbours[i]);
				Sprite("Base", neighbours[i], "HUD_IMG_User content base");
			}

			GameObject more = Obj("MoreContents", panel, false);
			GameObject selection = Obj("Selection", more);
			GameObject prizes = Obj("PrizesView", more, false);
			Add<UIPanel>(prizes);
			UIGrid grid = Add<UIGrid>(Obj("PrizeList", prizes));
			GameObject topThree = Obj("TopThreeView", more, false);
			var top = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// Children as TournamentHandler reads them: picture, prize, name, points.
				top[i] = Obj("TopRank" + (i + 1), topThree, false);
				Add<UITexture>(Obj("Picture", top[i]));
				Label("Prize", top[i]);
				Label("Name", top[i]);
				Label("Points", top[i]);
			}
			GameObject noInternet = Obj("NoInternetScreen", panel);
			TournamentHandler handler = Add<TournamentHandler>(panel,
				"EnterTournamentSlider", Sprite("EnterTournamentSlider", spinToEnter),
				"UserScoreContents", score, "SpinToEnter", spinToEnter, "MoreContents", more,
				"TournamentStartScreen", start, "IntoTournamentScreen", into, "NoInternetScreen", noInternet,
				"SiginingIn", Label("SigningIn", noInternet, "Signing in...", false).gameObject,
				"PrizePoolValue", Label("PrizePool", into), "PlayersNo", Label("Players", into),
				"PointsToEnter", Label("PointsToEnter", spinToEnter),
				"StartTournamentTime", Label("StartTournamentTime", start), "IntoTournamentTime", Label("IntoTournamentTime", into),
				"Connectivity", Label("Connectivity", noInternet),
				"TopThreeRankers", top, "UserNeighbourRanker", neighbours,
				"PrizeListItem", Resources.Load("Tournament/PrizeListItem"), "PrizeListGrid", grid);
			Set(handler, "ConnectButton", Tap("ConnectButton", noInternet, handler, "HandleNoInternetBtn", false));
			Sprite("Icon", Tap("PrizesButton", selection, handler, "OnPrizesBtn"), "HUD_BTN_Top3 Deselect1");
			Sprite("Icon", Tap("TopThreeButton", selection, handler, "OnTopThreeBtn"), "HUD_BTN_Top3 Deselect1");
			Tap("CloseMore", more, handler, "HideMoreContents");
			Tap("MoreButton", into, handler, "OnMoreBtn");
		}

		/// <summary>The mini and major jackpot amounts on the machine's screen, each opening its detail panel.</summary>
		static void InGameJackpots(GameObject parent)
		{
			GameObject jackpots = Obj("Jackpots", parent);
			GameObject mini = Obj("MiniJackpotInfo", jackpots, false);
			GameObject major = Obj("MajorJackpotInfo", jackpots, false);
			InGameJackpot jackpot = Add<InGameJackpot>(jackpots, "miniJackpot", mini, "majorJackpot", major);
			jackpot.MiniJackpotLabel = Label("MiniJackpotAmount", Button("MiniJackpotButton", jackpots, jackpot, "OnMiniJackpotClicked"));
			jackpot.MajorJackpotLabel = Label("MajorJackpotAmount", Button("MajorJackpotButton", jackpots, jackpot, "OnMajorJackpotClicked"));
			Label("Title", mini, "Mini Jackpot");
			Button("arrow", mini, jackpot, "OnMiniJackpotClicked");
			Label("Title", major, "Major Jackpot");
			Button("arrow", major, jackpot, "OnMajorJackpotClicked");
		}

		/// <summary>JackpotResultHandler's popups: the player's own win to collect, another player's win for a moment.</summary>
		static void JackpotWinners(GameObject parent)
		{
			GameObject winners = Obj("JackpotWinners", parent);
			GameObject minor = WinPopUp("MinorJackpotWin", winners, "You won the Mini Jackpot!");
			GameObject major = WinPopUp("MajorJackpotWin", winners, "You won the Major Jackpot!");
			GameObject otherMinor = Obj("OtherMinorJackpotWin", winners, false);
			GameObject otherMajor = Obj("OtherMajorJackpotWin", winners, false);
			Label("Title", otherMinor, "won the Mini Jackpot");
			Label("Title", otherMajor, "won the Major Jackpot");
			JackpotResultHandler handler = Add<JackpotResultHandler>(winners, "minorJackpot", minor, "majorJackpot", major,
				"otherMiniJackpot", otherMinor, "otherMajorJackpot", otherMajor,
				"otherMiniJackpotTex", Add<UITexture>(Obj("Picture", otherMinor)), "otherMajorJackpotTex", Add<UITexture>(Obj("Picture", otherMajor)),
				"minorAmtLbl", Label("MinorWinAmount", minor), "majorAmtLbl", Label("MajorWinAmount", major),
				"otherMinNameLbl", Label("WinnerName", otherMinor), "otherMajNameLbl", Label("WinnerName", otherMajor),
				"otherMinAmtLbl", Label("WinAmount", otherMinor), "otherMajAmtLbl", Label("WinAmount", otherMajor),
				"particles", Obj("JackpotParticles", winners, false));
			Tap("CollectMinorJackpot", minor, handler, "OnMinJackpotCollect");
			Tap("CollectMajorJackpot", major, handler, "OnMajorJackpotCollect");
		}

		static GameObject WinPopUp(string name, GameObject parent, string title)
		{
			GameObject popUp = Obj(name, parent, false);
			Add<TweenScale>(popUp);
			Add<TweenAlpha>(popUp);
			Label("Title", popUp, title);
			return popUp;
		}

		/// <summary>TournamentResultHandler's popup: rank and machine, the prize of a win, one button (COLLECT or OK).</summary>
		static void TournamentResult(GameObject parent)
		{
			GameObject results = Obj("TournamentResults", parent);
			GameObject popUp = Obj("TournamentResultPopUp", results, false);
			Add<TweenAlpha>(popUp);
			GameObject win = Obj("TournamentWin", popUp, false);
			GameObject lose = Obj("TournamentLose", popUp, false);
			Label("Title", win, "Congratulations!");
			Label("Title", lose, "Tournament over");
			TournamentResultHandler handler = Add<TournamentResultHandler>(results, "winPopUp", win, "loosePopUp", lose,
				"CollectPFX_2D", Obj("CollectPFX", results, false),
				"rankLabel", Label("Rank", popUp), "machineName", Label("MachineName", popUp), "winPrizeLabel", Label("Prize", win));
			handler.collectLabel = Label("CollectLabel", Button("WinCollectButton", popUp, handler, "OnClick"));
		}
	}

	public static partial class PrefabTable
	{
		/// <summary>The prize row TournamentHandler adds to its prize list: its children 3 (prize) and 4 (position) are read.</summary>
		static UnityEngine.Object TournamentPrefab(string path)
		{
			if (path != "Tournament/PrizeListItem")
				return null;
			GameObject row = new GameObject("PrizeListItem");
			Obj("Base", row);
			Obj("Coin", row);
			Obj("Icon", row);
			Label("Prize", row);
			Label("Position", row);
			return row;
		}
	}
}
