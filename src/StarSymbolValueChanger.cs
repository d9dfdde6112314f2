/*
 * Keeps a text mesh showing the diamond value of the total bet and scales its background to the
 * size of the number. A static event lets any code mark every subscribed instance stale, and each
 * instance then refreshes once in its next FixedUpdate.
 */
using UnityEngine;

public class StarSymbolValueChanger : MonoBehaviour
{
    private EasyFontTextMesh label;
    public Transform diamondLabel;
    /// <summary>
    /// Starts false, so the first FixedUpdate after Start fills the label.
    /// </summary>
    private bool isDiamondValueUpdated;
    //event
    public static event System.Action UpdateDiamondSymbol;
    public static void TriggerUpdateDiamondSymbolEvent()
    {
        if (UpdateDiamondSymbol != null)
            UpdateDiamondSymbol();
    }
    // Use this for initialization
    private void Start()
    {
        label = GetComponent<EasyFontTextMesh>();
        // Subscribes in Start, so an instance that has not started misses events raised earlier;
        // it still refreshes once because the flag starts false.
        UpdateDiamondSymbol += HandleUpdateDiamondSymbol;
    }

    private void HandleUpdateDiamondSymbol()
    {
        isDiamondValueUpdated = false;
    }

    public void FixedUpdate()
    {
        if (!isDiamondValueUpdated)
        {

            label.Text = Mathf.Ceil(BetHandler.totalBet * EconomyManager.betToXpRatio).ToString();

            ChangeDiamondBgSize();
            isDiamondValueUpdated = true;
        }
    }

    void ChangeDiamondBgSize()
    {
        // The width uses its own factor of 0.25, not betToXpRatio: a total bet of 50 gives 12.5,
        // rounded up to 13, which is under 100 and sets an x scale of 0.35.
        float val = Mathf.Ceil(BetHandler.totalBet * 0.25f);
        float scale = 0;
        if (val < 10)
        {
            scale = 0.25f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else if (val < 100)
        {
            scale = 0.35f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else if (val < 1000)
        {
            scale = 0.5f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else if (val < 10000)
        {
            scale = 0.6f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else if (val < 100000)
        {
            scale = 0.7f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else if (val < 1000000)
        {
            scale = 0.8f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else if (val < 10000000)
        {
            scale = 0.9f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
        else
        {
            scale = 1.0f;
            diamondLabel.localScale = new Vector3(scale, 1f, 1f);
        }
    }
}
