/*
 * Runs a pick-one on-reel bonus: a bonus event places amount tiles over the reels' Cash symbols,
 * and a click on one tile draws a weighted multiplier for it. A timed coroutine then fills the
 * other tiles with random values and pays out the multiplier times the total bet. A second
 * coroutine restores the tiles, hides the object, sets the spin state to idle, runs the stored
 * callback once and resumes free spins if they are active. The canPlay flag limits each round to a
 * single pick.
 */
using Model.Machine;
using Network.Data;
using System.Collections;
using UnityEngine;

public class CasinoOnReelGame : MonoBehaviour
{
    public static CasinoOnReelGame instance;
    public EasyFontTextMesh[] amtTexts;
    public EasyFontTextMesh[] winText;

    float cashAwarded;

    Network.Data.MathModelServerData.SpecialMathData maths;

    int currentIndex;
    bool canPlay;

    System.Action callBack;

    private void Awake()
    {
        // The handler is subscribed in Awake, before Start deactivates the object, so the bonus
        // event can still reach it and turn it back on.
        EventManager.StartOnReelBonusEvent += ShowBonusGame;
        instance = this;
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }
    private void Update()
    {
        if (!canPlay)
        {
            return;
        }

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hit.collider.tag == "Bonus_Cash")
                {
                    // The tile's object name must parse as an integer, because it indexes both
                    // amtTexts and winText.
                    currentIndex = int.Parse(hit.collider.name);

                    cashAwarded = CashCalculation();

                    // Clearing canPlay here means any later click is ignored until ShowBonusGame
                    // runs again.
                    canPlay = false;

                    StartCoroutine(ShowRemainingValues());
                }
            }
        }
    }

    void ShowBonusGame(object data)
    {
        maths = SlotMachineBase.currentMathData.specialMathData;
        // The event data must be a System.Action; ResetGame invokes it when the round ends.
        callBack = (System.Action)data;

        BottomPanelScript.ActiveFairyReelBonus();

        gameObject.SetActive(true);

        foreach (var item in winText)
        {
            item.Text = "WIN";
        }

        int j = 0;
        PoolManager pool = GameController.ControllerInstance.pool;
        // j counts the Cash symbols found, so there must be no more of them than amtTexts entries.
        for (int i = 0; i < pool.symbolPointer.Length; i++)
        {
            if (pool.GetSymbolTransform(i).name == "Cash")
            {
                amtTexts[j].transform.parent.position = pool.GetSymbolTransform(i).position;
                amtTexts[j].transform.parent.GetComponentInChildren<Animator>().SetBool("Play", true);
                j++;
            }
        }

        canPlay = true;
    }

    float CashCalculation()
    {
        System.Random ran = new System.Random();

        float award = 0;
        // The draw falls between 0.001 and 1.000 in steps of 0.001. With probabilities {0.5, 0.3,
        // 0.2} and a draw of 0.65, the running total 0.5 fails and 0.8 passes, so cashRewarded[1]
        // is awarded. If the probabilities sum to less than the draw, the award stays 0.
        float randomRange = ran.Next(1, 1001) * 0.001f;

        float prob = 0;
        for (int i = 0; i < maths.cashRewardedProbability.Length; i++)
        {
            prob = prob + maths.cashRewardedProbability[i];
            if (randomRange <= prob)
            {
                award = maths.cashRewarded[i];
                break;
            }
        }

        winText[currentIndex].gameObject.SetActive(false);
        amtTexts[currentIndex].gameObject.SetActive(true);

        amtTexts[currentIndex].Text = award + "x";

        return award;
    }

    public IEnumerator ShowRemainingValues()
    {
        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < amtTexts.Length; i++)
        {
            if (i != currentIndex)
            {
                winText[i].gameObject.SetActive(false);
                amtTexts[i].gameObject.SetActive(true);

                // Unity's integer Range excludes its upper bound, so these shown values run from 4
                // to 11 and do not affect the payout.
                int rnd = Random.Range(4, 12);

                amtTexts[i].Text = rnd + " x";
            }
        }

        yield return new WaitForSeconds(1.5f);
        GiveRewards();
    }

    void GiveRewards()
    {
        SlotMachineBase.minigame2Winned = false;
        SlotMachineBase.minigame2Winned = true;

        // The multiplier scales the total bet, so 5x on a bet of 20 gives 100 coins.
        float coinsWon = cashAwarded * BetHandler.totalBet;
        OnReelExitDialogBox.Activate(coinsWon, callBack);
        EconomyManager.totalCoins += coinsWon;
        GameController.ControllerInstance.UpdateData(false, coinsWon);
        EventManager.ChangeWinningCoins(coinsWon);
        EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0f, 50L);

        BottomPanelScript.DeactiveFairyReelBonus();
        StartCoroutine(ResetGame());
    }

    IEnumerator ResetGame()
    {
        cashAwarded = 0;

        for (int i = 0; i < amtTexts.Length; i++)
        {
            amtTexts[i].transform.parent.GetComponentInChildren<Animator>().SetBool("Play", false);
            amtTexts[i].gameObject.SetActive(false);
            winText[i].gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(2);

        gameObject.SetActive(false);

        SlotMachineBase.minigame2Winned = false;
        GameController.ControllerInstance.spinStates = SpinStatesTypes.Idle;
        // The callback is cleared after it runs, so it fires only once per bonus.
        if (instance.callBack != null)
        {
            instance.callBack.Invoke();
            instance.callBack = null;
        }
        if (GameController.ControllerInstance.GameStates == GameStatesTypes.FreeSpin)
        {
            GameController.ControllerInstance.FreeSpinner();
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into a destroyed object.
        EventManager.StartOnReelBonusEvent -= ShowBonusGame;
        instance = null;
    }
}
