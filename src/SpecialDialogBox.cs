/*
 * Shows a gift dialog and grants coins. Start recalculates the purchase dialog's reward values
 * and, on the object named SpecialGiftDialog, shows the third of them. Each claim button adds
 * coins, saves, reports the new total and destroys the dialog.
 */
using UnityEngine;
using Game.UI;

public class SpecialDialogBox : MonoBehaviour {
    public UILabel RewardLabel;
    void Start()
    {
        // This runs before the label is read, so givenDefaultValues holds the freshly calculated
        // values when index 2 is used.
        PurchaseDialogBox.PurchaseDialogBox_go.IAPLoyaltyRewardCalculator();
        if (this.gameObject.name == "SpecialGiftDialog" && RewardLabel != null)
        {
            RewardLabel.text = PurchaseDialogBox.PurchaseDialogBox_go.givenDefaultValues[2].ToString();
        }
    }

    public void FreeGiftClaim_Btn()
    {
        EconomyManager.totalCoins += PurchaseDialogBox.PurchaseDialogBox_go.givenDefaultValues[2];
        EconomyManager.SaveDataToFile(true);
        EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0f, 50);
        Destroy(this.gameObject);
    }
    public void FbGiftClaim_Btn()
    {
        // This claim adds a fixed 30,000 coins rather than a value from the purchase dialog.
        EconomyManager.totalCoins += 30000;
        EconomyManager.SaveDataToFile(true);
        EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0f, 50);
        Destroy(this.gameObject);
    }
}
