/*
 * Shows a popup whose label holds the diamond value of the current total bet, with a plus or minus
 * icon for the direction of the last bet change. Start caches the scene object in a static field
 * and hides it, so the static calls work only after Start has run and before OnDestroy clears that
 * field. Each static call fetches the component from that object and flips a private isActive
 * flag.
 */
using UnityEngine;

public class BetDialogueBox : MonoBehaviour
{

    private static GameObject BetDialogueBox_go;
    public UILabel dimondLabel;
    /// <summary>
    /// Flips on each Activate or DecreaseBetDimond call and does not follow visibility, since the
    /// else branches clear it while the box stays shown.
    /// </summary>
    private bool isActive;

    public GameObject plusIcon;
    public GameObject minusIcon;
    // Use this for initialization
    private void Start()
    {
        BetDialogueBox_go = gameObject;
        BetDialogueBox_go.SetActive(false);
    }

    public static void Activate()
    {

        BetDialogueBox betDialogueBox = BetDialogueBox_go.GetComponent<BetDialogueBox>();
        if (!betDialogueBox.isActive)
        {
            BetDialogueBox_go.SetActive(true);
            betDialogueBox.plusIcon.SetActive(true);
            betDialogueBox.minusIcon.SetActive(false);
            // The label is the total bet times the ratio, rounded up: a bet of 30 at a ratio of
            // 0.25 gives 7.5, shown as 8.
            betDialogueBox.dimondLabel.text = Mathf.Ceil(BetHandler.totalBet * EconomyManager.betToXpRatio).ToString();
            betDialogueBox.isActive = true;
        }
        else
        {
            betDialogueBox.dimondLabel.text = Mathf.Ceil(BetHandler.totalBet * EconomyManager.betToXpRatio).ToString();
            betDialogueBox.plusIcon.SetActive(true);
            betDialogueBox.minusIcon.SetActive(false);

            betDialogueBox.isActive = false;
        }

    }

    public static void DecreaseBetDimond()
    {
        BetDialogueBox betDialogueBox = BetDialogueBox_go.GetComponent<BetDialogueBox>();
        if (!betDialogueBox.isActive)
        {
            BetDialogueBox_go.SetActive(true);
            betDialogueBox.plusIcon.SetActive(false);
            betDialogueBox.minusIcon.SetActive(true);
            betDialogueBox.dimondLabel.text = Mathf.Ceil(BetHandler.totalBet * EconomyManager.betToXpRatio).ToString();
            betDialogueBox.isActive = true;
        }
        else
        {
            betDialogueBox.dimondLabel.text = Mathf.Ceil(BetHandler.totalBet * EconomyManager.betToXpRatio).ToString();
            betDialogueBox.plusIcon.SetActive(false);
            betDialogueBox.minusIcon.SetActive(true);
            betDialogueBox.isActive = false;
        }

    }

    /// <summary>
    /// Hides the box and clears the flag, so the next Activate or DecreaseBetDimond takes its first
    /// branch.
    /// </summary>
    public static void DeactivateBetDialogueBox()
    {
        BetDialogueBox betDialogueBox = BetDialogueBox_go.GetComponent<BetDialogueBox>();
        BetDialogueBox_go.SetActive(false);
        betDialogueBox.isActive = false;
    

    }
    public void Deactivate()
    {
        DeactivateBetDialogueBox();
    }

    void OnDestroy()
    {

        BetDialogueBox_go = null;
    }
}
