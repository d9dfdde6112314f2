/*
 * Keeps two in-game jackpot labels in step with server events and lets the player open or close
 * their detail panels. Awake subscribes to minor and major jackpot updates and to connection
 * breaks, and OnDestroy removes the same handlers and clears the static instance. Until an update
 * arrives, and after any connection break, both labels show a status text chosen from internet
 * availability, login state and AndroidUtility.updateRequired.
 */
using System;
using UnityEngine;
using Game.SlotGame.Server;

public class InGameJackpot : MonoBehaviour
{

    #region Variables

    public UILabel MajorJackpotLabel;

    public UILabel MiniJackpotLabel;

    public GameObject miniJackpot;

    public GameObject majorJackpot;
    public static InGameJackpot instance;

    #endregion

    #region Intialization

    void Awake()
    {

        ServerEvents.MINOR_JACKPOT_UPDATE += ServerEvents_MINOR_JACKPOT_UPDATE;
        ServerEvents.MAJOR_JACKPOT_UPDATE += ServerEvents_MAJOR_JACKPOT_UPDATE;
        ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
        AdjustJackpotView();
        instance = this;
    }

    void ServerEvents_CONNECTION_BREAK()
    {
        AdjustJackpotView();
    }

    /// <summary>
    /// Chooses the text in order: no internet first, then logged in, then the update flag; for
    /// example, online but not logged in with updateRequired false gives "Connection Issue".
    /// </summary>
    void AdjustJackpotView()
    {
        string statusText = string.Empty;
        if (!API.IsInternetAvailable(false))
            statusText = "No Internet";

        else
            if (API.state == OnlineState.LOGGED_IN)
                statusText = " 0";

            else
                if (!AndroidUtility.updateRequired)
                    statusText = "Connection Issue";
                else
                    statusText = "Offline mode";

        MiniJackpotLabel.text = statusText;
        MajorJackpotLabel.text = statusText;
    }

    void ServerEvents_MAJOR_JACKPOT_UPDATE(string winAmount)
    {
        MajorJackpotLabel.text = winAmount.ToString();
    }

    void ServerEvents_MINOR_JACKPOT_UPDATE(string winAmount)
    {
        MiniJackpotLabel.text = winAmount.ToString();
    }

    void OnDestroy()
    {

        ServerEvents.MINOR_JACKPOT_UPDATE -= ServerEvents_MINOR_JACKPOT_UPDATE;
        ServerEvents.MAJOR_JACKPOT_UPDATE -= ServerEvents_MAJOR_JACKPOT_UPDATE;
        ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
        instance = null;
    }

    #endregion

    #region Public API

    /// <summary>
    /// The button named "arrow" closes the panel; any other button opens it only while no spin runs
    /// and the CommandQueue is empty and idle.
    /// </summary>
    public void OnMiniJackpotClicked(GameObject button)
    {
        if (button.name == "arrow")
        {
            miniJackpot.SetActive(false);
        }
        else
        {
            if (GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning && CommandQueue.queue.Count <= 0 && !CommandQueue.isRunning)
            {
                miniJackpot.SetActive(true);
            }
        }
    }

    public void Hide() 
    {
        miniJackpot.SetActive(false);
        majorJackpot.SetActive(false);
    
    }

    /// <summary>
    /// Same rule as OnMiniJackpotClicked, applied to the major panel.
    /// </summary>
    public void OnMajorJackpotClicked(GameObject button)
    {
        if (button.name == "arrow")
        {
            majorJackpot.SetActive(false);
        }
        else
        {
            if (GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning && CommandQueue.queue.Count <= 0 && !CommandQueue.isRunning)
            {
                majorJackpot.SetActive(true);
            }
        }
    }

    #endregion
}
