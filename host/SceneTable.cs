// The start: the scene table. For each scene the game loads, the objects that carry the game's components, with the
// fields a scene file would set and the buttons wired as the scene would wire them. Nothing is drawn.
using System;
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static class SceneTable
	{
		public static readonly string[] Names = { "Init", "Lobby", "GamePlay" };

		public static void Build(string scene)
		{
			GameObject root;
			switch (scene)
			{
			case "Init":
				root = Init();
				break;
			case "Lobby":
				root = Lobby();
				break;
			default:
				throw new ArgumentException("no scene " + scene);
			}
			root.SetActive(true);
		}

		static GameObject Init()
		{
			GameObject root = Obj("UI Root");
			GameObject splash = Obj("SplashScreen", root);
			UISlider slider = Add<UISlider>(Obj("Slider", splash, false));
			GameObject signingIn = Obj("SigningIn", splash);
			Label("Label", signingIn);
			SplashScreen screen = Add<SplashScreen>(splash, "slider", slider, "SigningIn", signingIn);
			screen.loginButton = Button("LoginButton", splash, screen);
			screen.laterButton = Button("LaterButton", splash, screen);
			return root;
		}

		static GameObject Lobby()
		{
			GameObject root = Obj("UI Root");
			GameObject lobby = Obj("Lobby", root);
			GameObject header = Obj("Header", lobby);
			UILabel coins = Label("TotalCoins", header);
			Add<UILabelNumberTween>(coins.gameObject);
			GameObject bonus = Obj("HourlyBonus", lobby);
			GameObject bonusText = Label("CollectBonusText", bonus, "Collect bonus in").gameObject;
			GameObject bonusDouble = Obj("BonusDoublePopUp", lobby, false);
			GameObject amount = Obj("BonusAmount", lobby, false);
			LobbyMenu menu = Add<LobbyMenu>(lobby,
				"TotalWinnedCoinsLabel", coins,
				"LevelNoLabel", Label("Level", header),
				"MiniJackpotLabel", Label("MiniJackpot", header),
				"MajorJackpotLabel", Label("MajorJackpot", header),
				"StarProgressBar", Sprite("XpBar", header, "XpBar"),
				"CollectBonusProgressBar", Sprite("BonusBar", bonus, "BonusBar"),
				"Timer", Label("Timer", bonus),
				"CollectBonusTextLabel", bonusText,
				"CollectBonusPFX", Obj("CollectBonusPFX", bonus, false),
				"BonusDoublePopUp", bonusDouble,
				"HourlyBonusAmount", Label("HourlyBonusAmount", bonusDouble),
				"AmtLbl", Label("AmtLbl", amount),
				"WheelOfFortune", Obj("WheelOfFortune", lobby, false));
			Set(menu, "CollectButton", Tap("CollectButton", bonus, menu, "CollectBonus"));
			Tap("CollectNowButton", bonusDouble, menu, "ShowBonusAmount");
			Tap("WatchAdButton", bonusDouble, menu, "WatchAdd");
			return root;
		}
	}
}
