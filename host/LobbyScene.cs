// The start: the Lobby scene of the scene table: the header, the bonus, the wheels, the machine tiles, the tournaments
// panel and the lobby's dialogs.
using UnityEngine;
using UnityEngine.UI;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class SceneTable
	{
		/// <summary>The machine tiles by carousel page, as TestOfCenterChild pages them (up to Cities, up to KillerCats, the rest).</summary>
		static readonly string[][] Pages =
		{
			new[] { "1_Roman", "2_Pirate", "3_Arabian", "4_Racing", "5_Egyptian", "6_Burlesque", "7_Underwater", "8_Sports", "9_Cities" },
			new[] { "10_Casino" },
			new[] { "16_Gems" },
		};

		/// <summary>The tournament panels in the order TournamentCollection asks for them.</summary>
		static readonly string[] TournamentMachines = { "Roman", "Arabian", "Pirate", "Racing", "Egyptian", "Burlesque", "Underwater", "Sports", "Cities" };

		/// <summary>
		/// Builds the whole Lobby tree under "UI Root" and returns that root. Dialogs hang off the
		/// root, and everything else hangs off "Lobby".
		/// </summary>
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
			GameObject bonusContents = Obj("Contents", bonusDouble);
			Add<TweenScale>(bonusContents, "from", Vector3.zero);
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
				"HourlyBonusAmount", Label("HourlyBonusAmount", bonusContents),
				"AmtLbl", Label("AmtLbl", Obj("BonusAmount", bonus, false)),
				"WheelOfFortune", DailyWheel(lobby));
			// Set after Add because the button's tap target is the menu, which exists only once
			// Add has returned.
			Set(menu, "CollectButton", Tap("CollectButton", bonus, menu, "CollectBonus"));
			Tap("CollectNowButton", bonusContents, menu, "ShowBonusAmount");
			Tap("WatchAdButton", bonusContents, menu, "WatchAdd");
			Add<VideoAdHandler>(Obj("Ads", lobby));
			VideoAd(lobby);

			GameObject sound = Obj("SoundButton", header);
			Sprite("Frame", sound);
			Sprite("Icon", sound);
			// The sound button calls its own SoundOnOff rather than the menu.
			Add<UIButton>(sound).onClick.Add(new EventDelegate(Add<SoundOnOff>(sound), "OnButtonClick"));
			Tap("StoreButton", header, menu, "IAPScreen");
			Tap("VipButton", header, menu, "RewardScreen");
			GameObject gifts = Tap("CollectGiftsButton", lobby, menu, "CollectGifts");
			UILabel giftCount = Label("GiftCount", Sprite("GiftBadge", gifts).gameObject);
			Tap("SendGiftsButton", lobby, menu, "Send_AskGifts");
			Tap("InviteButton", lobby, menu, "OnInviteClicked");
			Add<UIButtonActivate>(Obj("SettingsButton", header), "target", Settings(root));

			Carousel(lobby);
			Tournaments(lobby);
			TournamentObjects(root, "Lobby");
			Store(root);
			// The "choose a machine" label is a child of the lobby but is handed to the gifts
			// dialog as chooseAmachine.
			CollectGifts(root, giftCount, Label("ChooseAMachine", lobby, "Choose a machine to play your free spins"));
			SendGifts(root);
			GameObject fbContents, fbCover;
			FBLoginRequiredPopUp fbPopUp = Add<FBLoginRequiredPopUp>(Dialog("FBLoginRequired", root, "FbContents", out fbContents, out fbCover),
				"FbContents", fbContents, "Transparent", fbCover);
			Label("Message", fbContents, "Login with Facebook to play with your friends");
			Button("Login", fbContents, fbPopUp);
			Button("Close", fbContents, fbPopUp);
			return root;
		}

		/// <summary>The daily wheel with the five days of the streak.</summary>
		static GameObject DailyWheel(GameObject parent)
		{
			// The wheel starts inactive.
			GameObject wheel = Obj("WheelOfFortune", parent, false);
			var days = new UISprite[5];
			var checks = new UISprite[5];
			var labels = new GameObject[5];
			// Five days, Day1 to Day5, labelled "DAY 1" / "X1" up to "DAY 5" / "X5". The three
			// arrays are indexed by day.
			for (int i = 0; i < 5; i++)
			{
				days[i] = Sprite("Day" + (i + 1), wheel, "FW_IMG_Empty Day");
				// Each day's sprite object doubles as the parent of its check mark and labels.
				labels[i] = days[i].gameObject;
				// Each day's check mark starts hidden.
				checks[i] = Sprite("Check", labels[i], "", false);
				Label("Day", labels[i], "DAY " + (i + 1));
				Label("Multiplier", labels[i], "X" + (i + 1));
			}
			FortuneOfWheel fortune = Add<FortuneOfWheel>(wheel, "DaysSprite", days, "CheckedSprite", checks, "DaysColorLabelObject", labels);
			// Each segment gets a reference back to its own wheel. The ad wheel in VideoAd does
			// the same with its own segment type.
			WheelParts(fortune, "SpinButton", "RewardsCollders", (WheelRewardColliders segment) => segment.WheelRef = fortune);
			return wheel;
		}

		/// <summary>The free coins offer: a video ad, then the ad wheel, then a ten minute wait shown on the button.</summary>
		static void VideoAd(GameObject parent)
		{
			GameObject offer = Obj("FreeCoins", parent);
			GameObject popUp = Obj("WatchAdPopUp", offer, false);
			Add<TweenScale>(popUp);
			Label("Message", popUp, "Watch a video to spin the wheel");
			GameObject timerPopUp = Obj("AdTimerPopUp", offer, false);
			Add<TweenScale>(timerPopUp, "from", Vector3.zero);
			GameObject wheel = Obj("AdWheelOfFortune", parent, false);
			FortuneOfWheelForAdd fortune = Add<FortuneOfWheelForAdd>(wheel);
			WheelParts(fortune, "AdSpinButton", "WheelRewardForAddCollidersRef", (WheelRewardForAddColliders segment) => segment.WheelRef = fortune);
			VideoAddHandler handler = Add<VideoAddHandler>(offer, "WatchAdPopUp", popUp, "WheeOfFortune", wheel,
				"AddTimer", Label("AddTimer", timerPopUp), "AddButtonSprite", Sprite("FreeCoinsButton", offer),
				"AddTimerPopUp", Add<ShowXpPopUp>(timerPopUp));
			// The button goes on the sprite stored as AddButtonSprite above, so tapping the free
			// coins sprite opens the offer.
			Add<UIButton>(handler.AddButtonSprite.gameObject).onClick.Add(new EventDelegate(handler, "OnShowVideoAdsOffer"));
			Tap("WatchVideoButton", popUp, handler, "WatchAd");
			Tap("AdCloseButton", popUp, handler, "HideAdPopUp");
		}

		/// <summary>
		/// A wheel of twelve segments turning under a fixed pointer; the segment under the pointer when the wheel slows
		/// down reports through its trigger.
		/// </summary>
		static void WheelParts<TSegment>(MonoBehaviour fortune, string spinButton, string segmentsField, System.Action<TSegment> wire) where TSegment : Component
		{
			GameObject wheel = fortune.gameObject;
			Add<TweenAlpha>(wheel);
			GameObject disc = Obj("Wheel", wheel);
			// values[i] and segments[i] belong to the same segment, so both arrays keep the same
			// order and the same length of twelve.
			var values = new UILabel[12];
			var segments = new TSegment[12];
			for (int i = 0; i < 12; i++)
			{
				GameObject segment = Obj("Segment" + i, disc);
				// Segments sit on a circle of radius 100, 30 degrees apart, clockwise from the
				// top. Segment0 is at (0, 100), Segment3 at (100, 0) and Segment6 at (0, -100).
				// Twelve steps of 30 degrees close the full turn.
				segment.transform.localPosition = new Vector3(100f * Mathf.Sin(i * 30f * Mathf.Deg2Rad), 100f * Mathf.Cos(i * 30f * Mathf.Deg2Rad), 0f);
				BoxCollider2D trigger = Add<BoxCollider2D>(segment);
				// A trigger reports its overlap with the pointer without pushing it.
				trigger.isTrigger = true;
				trigger.size = new Vector2(20f, 20f);
				values[i] = Label("Value", segment);
				segments[i] = Add<TSegment>(segment);
				wire(segments[i]);
			}
			GameObject pointer = Obj("Pointer", wheel);
			// The pointer sits exactly where Segment0 rests, so at rest Segment0's trigger
			// overlaps it.
			pointer.transform.localPosition = new Vector3(0f, 100f, 0f);
			Add<BoxCollider2D>(pointer).size = new Vector2(10f, 10f);
			// Unity sends 2D trigger messages only when one of the two colliders has a
			// Rigidbody2D. It is kinematic so physics never moves the pointer.
			Add<Rigidbody2D>(pointer).isKinematic = true;
			GameObject spin = Tap(spinButton, wheel, fortune, "SpinButton");
			Set(fortune, "WheelFortune", disc);
			Set(fortune, "WinAmount", Label("WinAmount", wheel, "0000"));
			Set(fortune, segmentsField, segments);
			Set(fortune, "wheelWinValues", values);
			Set(fortune, "CoinsParticleSystem", Obj("CoinsParticles", wheel, false));
			Set(fortune, "SpinButtonCollider", Add<BoxCollider>(spin));
			Set(fortune, "Lights", new[] { Obj("Lights", wheel) });
		}

		/// <summary>The machine tiles on three carousel pages, with the arrows that turn the pages.</summary>
		static void Carousel(GameObject parent)
		{
			GameObject carousel = Obj("Carousel", parent);
			GameObject panel = Obj("MachinesPanel", carousel);
			Add<UIPanel>(panel);
			SpringPanel spring = Add<SpringPanel>(panel);
			// Left disabled because an enabled SpringPanel keeps moving the panel toward its
			// target.
			spring.enabled = false;
			GameObject pages = Obj("Pages", panel);
			UICenterOnChild center = Add<UICenterOnChild>(pages);
			// One page object per row of Pages, in the same order.
			var list = new GameObject[Pages.Length];
			for (int p = 0; p < Pages.Length; p++)
			{
				list[p] = Obj("Page" + (p + 1), pages);
				// Each page sits 2000 units right of the one before, so Page3 is at x = 4000.
				// UICenterOnChild centres the panel on one page at a time.
				list[p].transform.localPosition = new Vector3(2000f * p, 0f, 0f);
				Add<UICenterOnClick>(list[p]);
				for (int i = 0; i < Pages[p].Length; i++)
					Tile(list[p], Pages[p][i], i);
			}
			TestOfCenterChild arrows = Add<TestOfCenterChild>(carousel, "centerOnChild", center, "ListObjects", list, "SpringPanelRef", spring);
			// The arrows are made after the TestOfCenterChild they call, for the same reason, and
			// then stored on it.
			arrows.LeftShiftButton = Tap("LeftArrow", carousel, arrows, "ClickOnLeftButton");
			arrows.RightShiftButton = Tap("RightArrow", carousel, arrows, "ClickOnRightButton");
		}

		/// <summary>One machine's tile; MachineClickHandler reads the machine number from the slot's name ("3_Arabian").</summary>
		static void Tile(GameObject page, string slotName, int index)
		{
			GameObject slot = Obj(slotName, page);
			// Tiles go five per row, 200 apart. Index 7 lands at (400, -200), and a third row
			// would start at index 10.
			slot.transform.localPosition = new Vector3(200f * (index % 5), -200f * (index / 5), 0f);
			// For "3_Arabian" this gives "3" here and "Arabian" on the next line, and the picture
			// sprite becomes "3_LOBBY_TITLE". A slot name without an underscore makes
			// Split('_')[1] throw IndexOutOfRangeException.
			string machine = slotName.Split('_')[0];
			GameObject tile = Obj(slotName.Split('_')[1], slot);
			GameObject unlockLevel = Obj("UnlockLevel", tile);
			Label("Label", unlockLevel);
			GameObject progress = Obj("ProgressBar", tile, false);
			Add<MachineClickHandler>(tile,
				"MachineTranparency", Sprite("Picture", tile, machine + "_LOBBY_TITLE"),
				"UnlockLevelLabelGO", unlockLevel,
				"LockTexture", Sprite("Lock", tile).gameObject,
				"DownLoadIcon", Sprite("Download", tile, "", false).gameObject,
				"ProgressBar", Sprite("Progress", progress));
		}

		/// <summary>One panel per machine of the tournaments the server runs.</summary>
		static void Tournaments(GameObject parent)
		{
			GameObject panel = Obj("Tournaments", parent);
			GameObject list = Obj("List", panel);
			foreach (string machine in TournamentMachines)
			{
				// Panels are named "RomanTournament" and so on, and they are children of List in
				// the order of TournamentMachines.
				GameObject info = Obj(machine + "Tournament", list);
				Add<TournamentInformation>(info,
					"MachineNameLabel", Add<Text>(Obj("MachineName", info)),
					"StartsInLabel", Add<Text>(Obj("StartsIn", info)),
					"EndsInLabel", Add<Text>(Obj("EndsIn", info)),
					"LevelLabel", Add<Text>(Obj("Level", info)),
					"TournamentStartLabel", Add<Text>(Obj("Joined", info)));
			}
			Add<TournamentCollection>(panel, "List", list.transform);
		}

		/// <summary>Music, sound and fast spin switches (each shows the button that changes it), Facebook and the tutorial.</summary>
		static GameObject Settings(GameObject parent)
		{
			GameObject content, cover;
			GameObject settings = Dialog("Settings", parent, "SettingContent", out content, out cover);
			SettingDialogBox box = Add<SettingDialogBox>(settings, "Transparent", cover, "SettingContent", content,
				"PlayerId", Label("PlayerId", content),
				"nameLabel", Label("PlayerName", content),
				"lvlLabel", Label("PlayerLevel", content),
				"LoadingIcon", Obj("SettingsLoading", content, false));
			foreach (string setting in new[] { "Music", "SFX", "FastMode" })
				foreach (string state in new[] { "On", "Off" })
				{
					UISprite sprite = Sprite(setting + state, content, "Setting_BTN_Common-" + state);
					Add<UIButton>(sprite.gameObject).onClick.Add(new EventDelegate(box, setting + state));
					// The field name is lowercase while the click method keeps the setting's case.
					// "Music"+"On" calls MusicOn and sets musicOn, "SFX" sets sfxOn, and
					// "FastMode" sets fastOn or fastOff.
					Set(box, (setting == "FastMode" ? "fast" : setting.ToLower()) + state, sprite);
				}
			box.FBLoginButton = Tap("FBLoginButton", content, box, "OnFBLoginBtn");
			box.FBLogoutButton = Tap("FBLogoutButton", content, box, "FBLogout");
			Tap("PlayTutorial", content, box, "PlayTutorial");
			Tap("CloseSettings", content, box, "DeactiveSetting");
			return settings;
		}

		/// <summary>The six coin packs; each pack button sends PurchaseButtonCheck(button).</summary>
		static void Store(GameObject parent)
		{
			GameObject contents, cover;
			GameObject store = Dialog("Store", parent, "IAPContents", out contents, out cover);
			// Item i's coin, deal and discount labels all sit at index i of these three arrays,
			// six entries each.
			var actual = new UILabel[6];
			var given = new UILabel[6];
			var deals = new UILabel[6];
			PurchaseDialogBox box = Add<PurchaseDialogBox>(store, "IAPContents", contents, "Transparent", cover,
				"actualCoinsLabel", actual, "givenCoinsLabel", given, "ConcessionLabels", deals);
			Add<LoyaltyRewardsLevelRecord>(store);
			for (int i = 0; i < 6; i++)
			{
				// Items are named Item1 to Item6, and every one sends PurchaseButtonCheck.
				GameObject item = Button("Item" + (i + 1), contents, box, "PurchaseButtonCheck");
				actual[i] = Label("Coins", item);
				given[i] = Label("DealCoins", item);
				deals[i] = Label("Off", item);
			}
			Tap("CloseStore", contents, box, "ReverseAnimation");
		}

		/// <summary>
		/// The received gifts, one row each (a prefab) with collect and collect-and-gift-back. Collected free spins go to
		/// the next machine tapped while the lobby asks to choose one.
		/// </summary>
		static void CollectGifts(GameObject parent, UILabel giftCount, UILabel chooseAMachine)
		{
			GameObject contents, cover;
			// Resources.Load returns null when nothing is at the path, so the row prefab has to
			// exist under a Resources folder as Lobby/CollectGiftRow.
			CollectGiftsDialogBox box = Add<CollectGiftsDialogBox>(Dialog("GiftsDialog", parent, "GiftContents", out contents, out cover),
				"CollectGiftPrefab", Resources.Load("Lobby/CollectGiftRow"), "GiftContents", contents, "Transparent", cover,
				"GiftsAwaitYouDialog", Label("GiftsAwaitYou", contents, "Gifts await you").gameObject,
				"GridView", Add<UIGrid>(Obj("GiftList", contents)),
				"LoadingText", Label("LoadingText", contents),
				"chooseAmachine", chooseAMachine,
				"giftCount", giftCount);
			Tap("CloseGifts", contents, box, "Deactive");
		}

		/// <summary>The friends who may get a gift today, one row each (a prefab) with free spins and coins buttons.</summary>
		static void SendGifts(GameObject parent)
		{
			GameObject contents, cover;
			Send_AskGiftDialogBox box = Add<Send_AskGiftDialogBox>(Dialog("SendGiftsDialog", parent, "SendGiftContents", out contents, out cover),
				"SendGiftPrefab", Resources.Load("Lobby/SendGiftRow"), "GiftContents", contents, "Transparent", cover,
				"GiftsAwaitYouDialog", Label("NoFriends", contents, "Invite your friends to send them gifts").gameObject,
				"SendGiftGridView", Add<UIGrid>(Obj("FriendList", contents)),
				"LoadingText", Label("FriendsLoadingText", contents, "Loading .....").gameObject);
			Tap("CloseSendGifts", contents, box, "Deactive");
		}

		/// <summary>A dialog: its contents, scaled in and out, and the transparent cover behind them, faded in and out.</summary>
		static GameObject Dialog(string name, GameObject parent, string contentsName, out GameObject contents, out GameObject cover)
		{
			// Contents are created before the cover, and the cover is always named "Transparent"
			// whichever dialog it belongs to.
			GameObject dialog = Obj(name, parent);
			contents = Obj(contentsName, dialog);
			Add<TweenScale>(contents);
			cover = Add<TweenAlpha>(Obj("Transparent", dialog)).gameObject;
			return dialog;
		}
	}
}
