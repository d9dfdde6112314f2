/*
 * Queues jackpot winner results from the server and shows them one at a time. A static constructor
 * subscribes to the winner event and creates the queue shared by all instances, while Awake
 * records the instance the handler uses to start the display coroutine. A win for the player opens
 * a panel that waits for a collect click, which adds the prize to the coins, saves them and plays
 * effects; a win by someone else is shown for three seconds. Both paths end in Show, which clears
 * the busy flag and starts the next queued result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.SlotGame.Server;

public class JackpotResultHandler : MonoBehaviour
{

    #region Variables


    public GameObject minorJackpot;

    public GameObject majorJackpot;

    /// <summary>
    /// True from dequeuing a result until Show runs, so only one result panel is up at a time;
    /// results arriving meanwhile stay queued.
    /// </summary>
    bool isRunning;

    static Queue<JackpotResultData> jackpotResults;

    /// <summary>
    /// Result now on screen; OnJackpotCollect reads its Prize, so a collect must follow
    /// ShowJackpotResult.
    /// </summary>
    JackpotResultData data;



    public GameObject otherMiniJackpot;

    public GameObject otherMajorJackpot;

    public UITexture otherMiniJackpotTex;

    public UITexture otherMajorJackpotTex;

    public UILabel minorAmtLbl;

    public UILabel majorAmtLbl;

    public UILabel otherMinNameLbl;

    public UILabel otherMajNameLbl;

    public UILabel otherMajAmtLbl;

    public UILabel otherMinAmtLbl;

    public GameObject particles;

    /// <summary>
    /// Guards OnJackpotCollect so repeated clicks on one panel credit the prize once.
    /// </summary>
    private bool isClicked;

    private static JackpotResultHandler instance;

    #endregion

    #region Intialization

    static JackpotResultHandler() 
    {
        ServerEvents.MAJOR_JACKPOT_WINNER += ServerEvents_MAJOR_JACKPOT_WINNER;
        jackpotResults = new Queue<JackpotResultData>();
    }

    void Awake()
    {
        instance = this;
    }

    #endregion

    #region Public APIs

    /// <summary>
    /// Null data only retries the queue; display starts only when the loaded level index is 1 and
    /// something is queued.
    /// </summary>
    static void ServerEvents_MAJOR_JACKPOT_WINNER(JackpotResultData data)
    {
        if (data != null)
        {
            jackpotResults.Enqueue(data);
        }

        if (Application.loadedLevel == 1 && jackpotResults.Count >= 1)
        {
            instance.StartCoroutine(instance.ShowJackpotResult());
        }
    }

    IEnumerator ShowJackpotResult()
    {
        // Defers the rest to the next frame; a start that finds isRunning set does nothing,
        // leaving its result queued for Show.
        yield return null;

        if (!isRunning)
        {
            isRunning = true;
            data = jackpotResults.Dequeue();
            if (data.JackpotType == "Min")
            {
                if (data.PlayerWon)
                {
                    minorAmtLbl.text = data.Prize.ToString();
                    minorJackpot.SetActive(true);
                    isClicked = false;
                    minorJackpot.GetComponentInChildren<TweenScale>().PlayForward();
                    minorJackpot.GetComponentInChildren<TweenAlpha>().PlayForward();
                    Audiomanager.Audio.PlaySfx(SFX.FreeSpinBonusWin);
                }
                else
                {
                    data.Tex = otherMiniJackpotTex;
                    otherMinNameLbl.text = data.PlayerName;
                    otherMiniJackpot.SetActive(true);
                    isClicked = false;
                    otherMinAmtLbl.text = data.Prize.ToString();
                    // Other players' wins need no click: ActivateNext closes the panel after three
                    // seconds.
                    Invoke("ActivateNext", 3);

                }
            }
            else if (data.JackpotType == "Major")
            {
                if (data.PlayerWon)
                {
                    majorAmtLbl.text = data.Prize.ToString();
                    majorJackpot.SetActive(true);
                    isClicked = false;
                    majorJackpot.GetComponentInChildren<TweenScale>().PlayForward();
                    majorJackpot.GetComponentInChildren<TweenAlpha>().PlayForward();
                    Audiomanager.Audio.PlaySfx(SFX.FreeSpinBonusWin);
                }

                else
                {

                    otherMajAmtLbl.text = data.Prize.ToString();
                    otherMajNameLbl.text = data.PlayerName;
                    data.Tex = otherMajorJackpotTex;
                    otherMajorJackpot.SetActive(true);
                    isClicked = false;

                    Invoke("ActivateNext", 3);
                }
            }
        }

    }

    public void OnMinJackpotCollect()
    {
        OnJackpotCollect();
    }

    public void OnJackpotCollect()
    {
        if (!isClicked)
        {
            isClicked = true;
            particles.SetActive(true);
            Invoke("DeactivePFX", 3);
            Audiomanager.Audio.PlaySfx(SFX.NewCollectBonus1);
            // Adds the prize of the result being shown and saves at once, before the closing
            // tweens finish.
            EconomyManager.totalCoins += data.Prize;
            EconomyManager.SaveDataToFile(true);
            EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 1.2f, 50);
            if (minorJackpot.activeSelf)
            {
                minorJackpot.GetComponentInChildren<TweenAlpha>().PlayReverse();
                minorJackpot.GetComponentInChildren<TweenScale>().PlayReverse();
            }

            if (majorJackpot.activeSelf)
            {
                majorJackpot.GetComponentInChildren<TweenAlpha>().PlayReverse();
                majorJackpot.GetComponentInChildren<TweenScale>().PlayReverse();
            }

            // Show runs one second later, giving the reversed tweens time to play before the
            // panels are hidden.
            Invoke("Show", 1f);
        }
    }

    private void DeactivePFX()
    {
        particles.SetActive(false);
    }

    public void OnMajorJackpotCollect()
    {
        OnJackpotCollect();
    }

    /// <summary>
    /// Hides every result panel, then Show follows one second later, so the next result appears
    /// about four seconds after another player's win was shown.
    /// </summary>
    void ActivateNext()
    {
        otherMiniJackpot.SetActive(false);

        otherMajorJackpot.SetActive(false);

        majorJackpot.SetActive(false);

        minorJackpot.SetActive(false);
        isClicked = false;
        Invoke("Show", 1f);
    }

    void Show()
    {
        if (minorJackpot.activeSelf)
        {
            minorJackpot.SetActive(false);
        }

        if (majorJackpot.activeSelf)
        {
            majorJackpot.SetActive(false);
        }
        isClicked = false;
        isRunning = false;
        if (jackpotResults.Count > 0)
        {
            StartCoroutine(ShowJackpotResult());
        }
    }

    #endregion
}
