// The start: the Lobby scene of the scene table: the header, the bonus, the machine tiles and the lobby's dialogs.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class SceneTable
	{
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
