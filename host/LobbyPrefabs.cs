// The start: the prefabs the lobby loads by name (the Facebook gift) and the gift rows its dialogs add to their lists.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		static UnityEngine.Object LobbyPrefab(string path)
		{
			switch (path)
			{
			case "FbGiftDialog":
				return FbGiftDialog();
			case "Lobby/CollectGiftRow":
				return GiftRow("CollectGiftRow", "Message", "Frame", "CollectButton", "COLLECT", "CollectAndGift", "COLLECT & GIFT BACK");
			case "Lobby/SendGiftRow":
				return GiftRow("SendGiftRow", "Level", "Online", "SendFreeSpins", "SEND FREE SPINS", "SendCoins", "SEND COINS");
			default:
				return null;
			}
		}

		/// <summary>The first Facebook login's gift of 30000 coins.</summary>
		static GameObject FbGiftDialog()
		{
			GameObject dialog = new GameObject("FbGiftDialog");
			SpecialDialogBox box = Add<SpecialDialogBox>(dialog, "RewardLabel", Label("Reward", dialog, "30000"));
			Label("Message", dialog, "Thanks for logging in with Facebook!");
			Tap("ClaimButton", dialog, box, "FbGiftClaim_Btn");
			return dialog;
		}

		/// <summary>
		/// A row of a gift list: name (child 0), text (1), a third child (the friend's online light as child 1 of it in
		/// the send list), the buttons (3) with a result label after them, the picture (4).
		/// </summary>
		static GameObject GiftRow(string name, string second, string third, params string[] buttonsAndTexts)
		{
			GameObject row = new GameObject(name);
			Label("Name", row);
			Label(second, row);
			GameObject light = Obj(third, row);
			if (third == "Online")
			{
				Sprite("Frame", light);
				Sprite("Light", light);
			}
			GameObject buttons = Obj("ButtonParent", row);
			for (int i = 0; i < buttonsAndTexts.Length; i += 2)
			{
				GameObject button = Obj(buttonsAndTexts[i], buttons);
				Add<UIEventTrigger>(button);
				Label("Label", button, buttonsAndTexts[i + 1]);
			}
			Label("Result", Obj("Result", buttons, false));
			Add<UITexture>(Obj("Picture", row));
			return row;
		}
	}
}
