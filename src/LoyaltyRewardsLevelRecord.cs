using UnityEngine;

/// <summary>
/// Loyalty level from the purchases made so far; sits on the store dialog, whose pack amounts grow
/// with the level.
/// </summary>
public class LoyaltyRewardsLevelRecord : MonoBehaviour
{
	/// <summary>
	/// Purchase totals (SaveData.TotalIAPmade) that reach loyalty levels 2 to 8.
	/// </summary>
	private static readonly int[] levelThresholds = { 5, 20, 50, 100, 200, 500, 1000 };

	private static LoyaltyRewardsLevelRecord record;

	void Awake()
	{
		record = this;
	}

	/// <summary>
	/// Opens the store with its amounts worked out for the current loyalty level.
	/// </summary>
	public static void ActiveDialogBox()
	{
		if (record != null)
		{
			record.LoyaltyReward();
		}
		PurchaseDialogBox.ActiveDialogBox();
	}

	/// <summary>
	/// Sets EconomyManager.LoyaltyLevel from the purchase total and refreshes the store amounts.
	/// </summary>
	public void LoyaltyReward()
	{
		int level = 1;
		foreach (int threshold in levelThresholds)
		{
			if (EconomyManager.saveData.TotalIAPmade >= threshold)
			{
				level++;
			}
		}

		if (EconomyManager.LoyaltyLevel != level)
		{
			EconomyManager.LoyaltyLevel = level;
			EconomyManager.SaveDataToFile(false);
		}

		PurchaseDialogBox store = GetComponent<PurchaseDialogBox>();
		if (store != null)
		{
			store.IAPLoyaltyRewardCalculator();
		}
	}
}
