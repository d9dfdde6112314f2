// The start: the prefabs of the machine features: the free-spin dialogs (entry, mode choice, retrigger, outro), the
// bonus entry and on-reel bonus dialogs, the win celebration overlays and dialog, and the Casino machine's on-reel
// cash game, each with the fields and buttons its script reads.
using System.Linq;
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		/// <summary>The feature dialogs every machine's UI holds, beside its panels (Machines/Common/NGUI).</summary>
		static readonly string[] FeatureUI = { "FreeSpinEntryDialogbox", "FreeSpinRetriggerDialogBox", "UpdatedFreeSpinOutroDialogBox",
			"BonusEntryDialogbox", "OnReelBonusDialogbox", "OnReelExitDialogBox", "WinCelebrationDialogBox",
			"BigWin", "MegaWin", "SuperWin", "FiveOfKind", "FourOfKind" };

		static Object FeaturePrefab(string path)
		{
			string[] parts = path.Split('/');
			string name = parts[parts.Length - 1];
			int machine;
			if (parts.Length == 3 && parts[0] == "Machines" && int.TryParse(parts[1], out machine))
			{
				if (name == "ChooseAnimalDialogBox")
					return ChooseDialog(machine);
				if (name == "CasinoOnReelGame")
					return OnReelGame();
			}
			if (path != "Machines/Common/NGUI/" + name)
				return null;
			switch (name)
			{
			case "FreeSpinEntryDialogbox": return EntryDialog<FreeSpinEntryDialogbox>(name, "FREE SPINS!");
			case "BonusEntryDialogbox": return EntryDialog<BonusEntryDialogbox>(name, "BONUS GAME!");
			case "FreeSpinRetriggerDialogBox": return RetriggerDialog();
			case "UpdatedFreeSpinOutroDialogBox": return OutroDialog();
			case "OnReelBonusDialogbox": return OnReelDialog();
			case "OnReelExitDialogBox": return OnReelExit();
			case "WinCelebrationDialogBox": return CelebrationDialog();
			case "BigWin": return Overlay<BigWin>(name, "BIG WIN!", true);
			case "MegaWin": return Overlay<MegaWin>(name, "MEGA WIN!", true);
			case "SuperWin": return Overlay<SuperWin>(name, "SUPER WIN!", true);
			case "FiveOfKind": return Overlay<FiveOfKind>(name, "5 OF A KIND!", false);
			case "FourOfKind": return Overlay<FourOfKind>(name, "4 OF A KIND!", false);
			}
			return null;
		}

		/// <summary>A celebration dialog that shows itself for a while: a title and the coin rain.</summary>
		static GameObject EntryDialog<T>(string name, string title) where T : MonoBehaviour
		{
			GameObject dialog = new GameObject(name);
			UILabel label = Label("Title", dialog, title);
			Add<T>(dialog, "BackCoinRain_Partical", Add<ParticleSystem>(Obj("BackCoinRain", dialog)),
				"FrontCoinRain_Partical", Add<ParticleSystem>(Obj("FrontCoinRain", dialog)), "textTweens", new UITweener[] { Add<TweenScale>(label.gameObject) });
			return dialog;
		}

		/// <summary>A dialog that fades in and out by the tween on its own object.</summary>
		static GameObject FadingDialog(string name, string title)
		{
			GameObject dialog = new GameObject(name);
			Add<TweenAlpha>(dialog);
			Label("Title", dialog, title);
			return dialog;
		}

		/// <summary>The free-spin mode choice: Roman's three modes (spins by multiplier), one start button elsewhere.</summary>
		static GameObject ChooseDialog(int machine)
		{
			GameObject dialog = new GameObject("ChooseAnimalDialogBox");
			Label("Title", dialog, "FREE SPINS");
			ChooseAnimalDialogBox box = Add<ChooseAnimalDialogBox>(dialog, "FreeSpinCountLabel", Label("FreeSpins", dialog),
				"MultiplierCount", Label("Multiplier", dialog));
			if (machine == (int)MachineType.Roman)
				foreach (string mode in new[] { "1 5 spins x4", "2 10 spins x2", "3 20 spins x1" })
					Label("Label", Button(mode.Substring(0, 1), dialog, box, "ChooseAnimal"), mode.Substring(2));
			else
				Button("StartFreeSpins", dialog, box, "ChooseAnimal");
			return dialog;
		}

		static GameObject RetriggerDialog()
		{
			GameObject dialog = FadingDialog("FreeSpinRetriggerDialogBox", "MORE FREE SPINS!");
			FreeSpinRetriggerDialogBox box = Add<FreeSpinRetriggerDialogBox>(dialog, "FreeSpinNoLabel", Label("Count", dialog));
			Tap("ContinueFreeSpins", dialog, box, "StartTheGame");
			return dialog;
		}

		static GameObject OutroDialog()
		{
			GameObject dialog = FadingDialog("UpdatedFreeSpinOutroDialogBox", "YOU WON");
			UpdatedFreeSpinOutroDialogBox box = Add<UpdatedFreeSpinOutroDialogBox>(dialog, "FreeSpinNoLabel", Label("Spins", dialog),
				"WinningAmountLabel", Label("Coins", dialog));
			Tap("FreeSpinsCollect", dialog, box, "ReturnToGame");
			return dialog;
		}

		static GameObject OnReelDialog()
		{
			GameObject dialog = FadingDialog("OnReelBonusDialogbox", "CASH BONUS! PICK A CASH SYMBOL");
			Tap("StartCashBonus", dialog, Add<OnReelBonusDialogbox>(dialog), "StartButton");
			return dialog;
		}

		static GameObject OnReelExit()
		{
			GameObject dialog = FadingDialog("OnReelExitDialogBox", "CASH BONUS WON");
			OnReelExitDialogBox box = Add<OnReelExitDialogBox>(dialog, "OnReelAmountLabel", Label("Amount", dialog));
			Tap("CashBonusCollect", dialog, box, "ReturnToGame");
			return dialog;
		}

		static GameObject CelebrationDialog()
		{
			GameObject transparent, contents;
			GameObject dialog = Dialog("WinCelebrationDialogBox", out transparent, out contents);
			WinCelebrationDialogBox box = Add<WinCelebrationDialogBox>(dialog, "Transparent", transparent, "CollectibleWinContents", contents,
				"WinCelebrationSprite", Sprite("Banner", contents), "WinAmount", Label("Amount", contents), "CoinsCollectPfx", Obj("CoinsCollectPfx", dialog, false));
			Tap("CelebrationCollect", contents, box, "Deactive");
			return dialog;
		}

		/// <summary>A full-screen win overlay: its own object is the animation root; the big ones shake the reel camera.</summary>
		static GameObject Overlay<T>(string name, string title, bool shakes) where T : MonoBehaviour
		{
			GameObject overlay = new GameObject(name);
			if (shakes)
				Add<CameraShake>(overlay, "shake", 2f, "shakeAmount", 0.15f, "decreaseFactor", 0.8f).enabled = false;
			T script = Add<T>(overlay, "AnimRoot", overlay);
			Label("Title", overlay, title);
			Tap(name + "Continue", overlay, script, "DeactiveWin");
			return overlay;
		}

		/// <summary>The bottom panel in free spins: the spins left (and the multiplier where the machine has one) in place of
		/// the bet.</summary>
		static void FreeSpinPanel(GameObject bottom)
		{
			Transform freeSpins = bottom.transform.Find("FreeSpinsLeft");
			Add<SpriteColorInLobby>(bottom, "MultiplierObj", freeSpins.Find("Multiplier").gameObject, "FreeSpinTweenObj", freeSpins.gameObject,
				"BetObject", bottom.transform.Find("BetPerLine").gameObject, "TotalBetObject", bottom.transform.Find("TotalBet").gameObject,
				"SimpleUi", Obj("SimpleUi", bottom, false));
		}

		/// <summary>The reel's backgrounds, swapped in free spins; a cascading machine's (Gems) symbols fall under gravity
		/// onto a collider below the reels.</summary>
		static void ReelFeatures(GameObject reel, int machine)
		{
			Add<ReelModeChanger>(Obj("Background", reel), "oldBG", Obj("NormalBackground", reel), "newBG", Obj("FreeSpinBackground", reel, false));
			if (machine != (int)MachineType.Gems)
				return;
			Add<BoxCollider2D>(Obj("BottomCollider", reel)).transform.localPosition = new Vector3(0, -Rows * Gap, 0);
			ReelSpinningManager manager = reel.GetComponentInChildren<ReelSpinningManager>();
			foreach (GameObject symbol in manager.symbolPrefabs.Concat(new[] { manager.xpSymbolPrefab }))
				Add<Rigidbody2D>(symbol);
		}

		/// <summary>The Casino machine's cash pick: one cash sign per cash symbol, tagged for the tap, with its amount and
		/// its "WIN" text.</summary>
		static GameObject OnReelGame()
		{
			GameObject game = new GameObject("CasinoOnReelGame");
			GameObject[] signs = Enumerable.Range(0, 5).Select(i => Obj(i.ToString(), game)).ToArray();
			foreach (GameObject sign in signs)
			{
				sign.tag = "Bonus_Cash";
				Add<BoxCollider>(sign);
				Add<Animator>(Obj("Glow", sign));
			}
			Add<CasinoOnReelGame>(game, "amtTexts", signs.Select(sign => Add<EasyFontTextMesh>(Obj("Amount", sign, false))).ToArray(),
				"winText", signs.Select(sign => Add<EasyFontTextMesh>(Obj("Win", sign))).ToArray());
			return game;
		}
	}
}
