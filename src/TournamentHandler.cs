/*
 * Drives a slot machine's tournament panel from server events, subscribing in Awake and
 * unsubscribing in OnDestroy. Start either joins the machine, when online and logged in, or shows
 * the no-internet screen with a connect button that signs in again through HandleNoInternet. A
 * join reply arrives as MACHINE_JOINED, which stores JoinDataObj, chooses the countdown or
 * in-tournament screen and fills the leaderboard. HandleTOURNAMENT_STARTED and HandlePOINTS_UPDATE
 * read JoinDataObj, which only HandleMACHINE_JOINED sets. One repeating Timer drives whichever
 * countdown label ShowTimer last chose.
 */
using Game.SlotGame.Server;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TournamentHandler : MonoBehaviour {

    public UISprite EnterTournamentSlider;
    public GameObject UserScoreContents;
    public GameObject SpinToEnter;
    public GameObject MoreContents;
    public GameObject TournamentStartScreen;
    public GameObject IntoTournamentScreen;
    public GameObject NoInternetScreen;
    public GameObject SiginingIn;
    public GameObject ConnectButton;

    public UILabel PrizePoolValue;
    public UILabel PlayersNo;
    public UILabel PointsToEnter;

    public UILabel StartTournamentTime;
    public UILabel IntoTournamentTime;
    public UILabel Connectivity;

    public GameObject[] TopThreeRankers;
    public GameObject[] UserNeighbourRanker;

    public GameObject PrizeListItem;
    public GameObject TweenList;
    public UIGrid PrizeListGrid;
    /// <summary>
    /// UpdateTimerText, TimeValue and lastTickTime form the single countdown that ShowTimer
    /// retargets and Timer advances.
    /// </summary>
    private UILabel UpdateTimerText;
    private bool CrownFlag = false;
    float updatedvalue = 0;
    private JoinData JoinDataObj;
    private TimeSpan TimeValue;
    private UIPanel PrizeListPanel;
    private DateTime lastTickTime;
    /// <summary>
    /// Static, and replaced with an empty dictionary on every Awake.
    /// </summary>
    public static Dictionary<string, Texture2D> downloadedImages;
    public Texture defaultTexture;
    /// <summary>
    /// The default leaderboard texture is taken from whatever the first top-ranker slot shows in
    /// the scene before any download.
    /// </summary>
    void Awake()
    {

        downloadedImages = new Dictionary<string, Texture2D>();

        ServerEvents.MACHINE_JOINED += HandleMACHINE_JOINED;
        ServerEvents.LB_UPDATE += HandleLB_UPDATE;
        ServerEvents.POINTS_UPDATE += HandlePOINTS_UPDATE;
        ServerEvents.TOURNAMENT_STARTED += HandleTOURNAMENT_STARTED;
        ServerEvents.TOURNAMENT_OVER += ServerEvents_TOURNAMENT_OVER;
        ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
        ServerEvents.CONNECTION_JOINED += ServerEvents_CONNECTION_JOINED;
        ServerEvents.STARTS_IN += HandleSTARTS_IN;
        ServerEvents.TIMED_OUT += ServerEvents_TIMED_OUT;
        PrizeListPanel = PrizeListGrid.GetComponentInParent<UIPanel>();
        LeaderBoardItem.DefaultTexture = TopThreeRankers[0].transform.GetChild(0).GetComponent<UITexture>().mainTexture;
    }

    /// <summary>
    /// obj is a number of seconds. Zero only hides the no-internet screen and leaves the other
    /// screens as they are.
    /// </summary>
    void HandleSTARTS_IN(int obj)
    {
        TimeSpan t = TimeSpan.FromSeconds(obj);
        NoInternetScreen.SetActive(false);
        if (t.TotalSeconds != 0)
        {
            TournamentStartScreen.SetActive(true);
            IntoTournamentScreen.SetActive(false);
            ShowTimer(StartTournamentTime, t);
        }
    }

    /// <summary>
    /// Passes show as true, which SignInAndJoin turns into the trailing false argument of
    /// API.Request. The button path uses the default.
    /// </summary>
    void ServerEvents_CONNECTION_JOINED()
    {
        HandleNoInternet(true);
    }

    public void HandleNoInternetBtn()
    {
        HandleNoInternet();
    }

    /// <summary>
    /// Only code 3 is acted on, the same value Start and HandleNoInternet pass to
    /// TriggerRequestingServer. When not logged in, the connection break it raises brings up the
    /// no-internet screen. In every case the spinner is replaced by the connect button.
    /// </summary>
    void ServerEvents_TIMED_OUT(int obj)
    {

        if (obj == 3)
        {
            if (API.state != OnlineState.LOGGED_IN)
            {
                API.Disconnect(true);
                ServerEvents.TriggerConnectionBreak();
            }
            SiginingIn.SetActive(false);
            ConnectButton.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing when IsInternetAvailable(true) is false, so the current screen stays.
    /// </summary>
    public void HandleNoInternet(bool show = false)
    {
        if (API.IsInternetAvailable(true))
        {
            GeneralPopUp.instance.SetActive(false);
            SiginingIn.SetActive(true);
            ConnectButton.SetActive(false);
            Logger.UnityLog("Request Count " + API.RequestsCount);
            ServerEvents.TriggerRequestingServer(3);
            SignInAndJoin(show);
        }
    }
    /// <summary>
    /// Disconnect(false) runs before the state check. If still logged in, it joins at once;
    /// otherwise it requests a connector and LoginResponse continues. The two request branches
    /// differ only in the trailing false argument.
    /// </summary>
    void SignInAndJoin(bool show = false)
    {
        Logger.UnityLog("SignInAndJoin called " + API.state);
        API.Disconnect(false);
        if (API.state == OnlineState.LOGGED_IN)
        {
            JoinMachine();
        }
        else if (!show)
        {
            API.Request("gate.gateHandler.getConnector", (response) =>
            {
                LoginResponse(response);
            });
        }
        else
        {
            API.Request("gate.gateHandler.getConnector", (response) =>
            {
                LoginResponse(response);
            }, false);
        }
    }

    /// <summary>
    /// A null reply, the already-logged-in message and code 500 all fall back to the connect
    /// button. Only other replies go on to join.
    /// </summary>
    void LoginResponse(SimpleJson.JsonObject response)
    {
        if (response == null)
        {
            SiginingIn.SetActive(false);
            ConnectButton.SetActive(true);
        }
        else if (response["message"].ToString() != "User is already logged in" && response["code"].ToString() != "500")
        {
            JoinMachine();
        }
        else
        {
            SiginingIn.SetActive(false);
            ConnectButton.SetActive(true);
        }
    }

    void ServerEvents_CONNECTION_BREAK()
    {

        // Sets the message text for the failure cause before the tournament screens are hidden.
        ActivateNoInternetScreen();
        IntoTournamentScreen.SetActive(false);
        TournamentStartScreen.SetActive(false);
        ConnectButton.SetActive(true);
        Logger.UnityLog("I am here");
        SiginingIn.SetActive(false);
    }

    void Start()
    {

        TournamentStartScreen.SetActive(false);
        Debug.Log("Here -1");
        IntoTournamentScreen.SetActive(false);

        // Both conditions are needed to skip sign-in and join directly. Anything else leaves the
        // user at the connect button.
        if (API.IsInternetAvailable(false) && API.state == OnlineState.LOGGED_IN)
        {
            SiginingIn.SetActive(true);
            ConnectButton.SetActive(false);
            Logger.UnityLog("Request Count 1" + API.RequestsCount);
            ServerEvents.TriggerRequestingServer(3);
            JoinMachine();
        }
        else
        {
            ActivateNoInternetScreen();
            SiginingIn.SetActive(false);
            ConnectButton.SetActive(true);
            CrownFlag = false;
        }


    }
    /// <summary>
    /// Conditions are checked in order and the first failing one picks the text. If all pass, the
    /// previous text stays.
    /// </summary>
    void ActivateNoInternetScreen()
    {
        NoInternetScreen.SetActive(true);
        if (!API.IsInternetAvailable(false))
        {
            Connectivity.text = "Internet is\nrequired to\nparticipate in\ntournament";
        }
        else if (API.state != OnlineState.LOGGED_IN)
        {
            Connectivity.text = "Connection\nto our\nserver failed";
        }
        else if (AndroidUtility.updateRequired)
        {
            Connectivity.text = "Update is\nrequired to\nparticipate in\ntournament";
        }
    }
    /// <summary>
    /// The callback handles only a failed reply. Both failure branches show the same text, and only
    /// a reply with tournamentStart true also offers the connect button.
    /// </summary>
    void JoinMachine()
    {
        Debug.Log("Here 0");

        API.Request("connector.entryHandler.joinMachine", (data) =>
        {
            Debug.Log("APIRoutes.RE_JOIN_MACHINE : " + data.ToString());
            if (data["success"].ToString().ToLower() == "false")
            {
                Debug.Log("Here 1");
                NoInternetScreen.SetActive(true);
                IntoTournamentScreen.SetActive(false);
                TournamentStartScreen.SetActive(false);
                SiginingIn.SetActive(false);
                if (data.ContainsKey("tournamentStart") && data["tournamentStart"].ToString().ToLower() == "true")
                {
                    ConnectButton.SetActive(true);
                    Connectivity.text = "We will soon\nbe back\nwith\ntournament";
                }
                else
                {
                    Connectivity.text = "We will soon\nbe back\nwith\ntournament";
                    ConnectButton.SetActive(false);
                }
            }
        }, GameController.ControllerInstance.MachineType);
        Debug.Log("MachineType : " + GameController.ControllerInstance.MachineType);
    }

    void ServerEvents_TOURNAMENT_OVER(TournamentResultData data)
    {
        // Acts only in scene index 2 and for this machine's id. The slider empties at once, while
        // the reply to the server waits 1.5 s on CoroutineStarter.Instance rather than on this
        // component.
        if (Application.loadedLevel == 2 && data.MachineID == (int)GameController.ControllerInstance.MachineType)
        {
            CoroutineStarter.Instance.StartCoroutine(SendTournamentOver());
            EnterTournamentSlider.fillAmount = 0;
        }
    }

    IEnumerator SendTournamentOver()
    {
        yield return new WaitForSeconds(1.5f);
        API.Request("connector.entryHandler.levelUpdated", (data) =>
        {
            if (data["success"].ToString().ToLower() == "false")
            {
                NoInternetScreen.SetActive(true);
                IntoTournamentScreen.SetActive(false);
                TournamentStartScreen.SetActive(false);
                SiginingIn.SetActive(false);
                // As in JoinMachine, a reply without tournamentStart counts as not started.
                if (data.ContainsKey("tournamentStart") && data["tournamentStart"].ToString().ToLower() == "true")
                {
                    ConnectButton.SetActive(true);
                }
                else
                {
                    Connectivity.text = "We will soon\nbe back\nwith\ntournament";
                    ConnectButton.SetActive(false);
                }
            }
        }, GameController.ControllerInstance.MachineType);
    }

    /// <summary>
    /// Counts down the EndsIn value saved at join, starting from its full amount now. It also
    /// resets to the spin-to-enter view and hides all ranker rows until the next leaderboard
    /// update.
    /// </summary>
    void HandleTOURNAMENT_STARTED()
    {
        TournamentStartScreen.SetActive(false);
        IntoTournamentScreen.SetActive(true);
        Logger.UnityLog("HandleTOURNAMENT_STARTED");
        CoroutineStarter.Instance.StartCoroutine(SetWinnerScreen(false, 0));
        ShowTimer(IntoTournamentTime, JoinDataObj.EndsIn);
        UpdateTournamentBar();
        // UserNeighbourRanker is indexed by TopThreeRankers.Length, so it needs at least as many
        // entries.
        for (int i = 0; i < TopThreeRankers.Length; i++)
        {
            TopThreeRankers[i].SetActive(false);
            UserNeighbourRanker[i].SetActive(false);
        }

    }

    void HandlePOINTS_UPDATE(int obj)
    {
        // Points count only while the spin-to-enter view is shown. Example: with 500 required, a
        // total of 520 fills the bar and swaps in the score view after 1 s, and later updates are
        // ignored.
        if (SpinToEnter.activeInHierarchy)
        {
            JoinDataObj.PlayerPoints = obj;
            if (JoinDataObj.PlayerPoints >= JoinDataObj.PointsRequired)
            {
                CoroutineStarter.Instance.StartCoroutine(SetWinnerScreen(true, 1f));
            }
            UpdateTournamentBar();
        }
    }

    void HandleLB_UPDATE(LeaderBoardData obj)
    {
        // Leaderboards for other machines are dropped. In test mode the mismatch is reported.
        if (obj.MachineNumber == (int)GameController.ControllerInstance.MachineType)
            LeaderBoard(obj);
        else if (Constants.IsTestMode)
        {
            HttpAPI.ReportClientBug("CustomLeaderBoard", "Expected : " + (int)GameController.ControllerInstance.MachineType + "Received : " + obj.MachineNumber);
        }
    }

    void HandleMACHINE_JOINED(JoinData obj, LeaderBoardData lbData)
    {
        Logger.UnityLog("HandleMACHINE_JOINED");
        for (int i = 0; i < TopThreeRankers.Length; i++)
        {
            TopThreeRankers[i].SetActive(false);
            UserNeighbourRanker[i].SetActive(false);
        }
        // The else branch reads both, so either one missing leaves the tournament unknown.
        if (obj == null || lbData == null)
        {
            Connectivity.text = "We will soon\nbe back\nwith\ntournament";
            ConnectButton.SetActive(true);
        }
        else
        {
            JoinDataObj = obj;
            // Both timers at zero is handled like missing data. Otherwise a non-zero StartsIn
            // takes precedence over EndsIn.
            if (obj.StartsIn.TotalSeconds == 0 && obj.EndsIn.TotalSeconds == 0)
            {
                Connectivity.text = "We will soon\nbe back\nwith\ntournament";
                ConnectButton.SetActive(true);
            }
            else
            {
                NoInternetScreen.SetActive(false);

                if (obj.StartsIn.TotalSeconds != 0)
                {
                    TournamentStartScreen.SetActive(true);
                    IntoTournamentScreen.SetActive(false);
                    ShowTimer(StartTournamentTime, JoinDataObj.StartsIn);
                }
                else
                {
                    TournamentStartScreen.SetActive(false);
                    ShowTimer(IntoTournamentTime, JoinDataObj.EndsIn);
                    IntoTournamentScreen.SetActive(true);
                    // The score view replaces spin-to-enter immediately when the player already
                    // has enough points. Otherwise the entry bar is drawn.
                    if (obj.PlayerPoints >= obj.PointsRequired)
                    {
                        CoroutineStarter.Instance.StartCoroutine(SetWinnerScreen(true, 0));
                    }
                    else
                    {
                        CoroutineStarter.Instance.StartCoroutine(SetWinnerScreen(false, 0));

                        UpdateTournamentBar();
                    }

                }

                LeaderBoard(lbData);
            }
        }
    }

    /// <summary>
    /// Children of a top-ranker row: 0 texture, 1 prize, 2 name, 3 points. Children of a neighbour
    /// row: 0 texture, 1 rank, 2 points, 3 base sprite. Rows beyond the received counts keep their
    /// earlier active state.
    /// </summary>
    void LeaderBoard(LeaderBoardData lbData)
    {
        PrizePoolValue.text = lbData.PrizePool.ToString();
        PlayersNo.text = lbData.Players.ToString();

        AddPrizesInList(lbData.Prizes);

        for (int i = 0; i < TopThreeRankers.Length; i++)
        {
            // Every neighbour base is reset first, so only the current user's row ends up with the
            // "Me" sprite.
            UserNeighbourRanker[i].transform.GetChild(3).GetComponent<UISprite>().spriteName = "HUD_IMG_User content base";
        }
        for (int i = 0; i < lbData.TopThree.Count; i++)
        {
            if (!TopThreeRankers[i].activeSelf)
            {
                TopThreeRankers[i].SetActive(true);
            }
            lbData.TopThree[i].Texture = TopThreeRankers[i].transform.GetChild(0).GetComponent<UITexture>();
            lbData.TopThree[i].DownloadImage();
            TopThreeRankers[i].transform.GetChild(2).GetComponent<UILabel>().text = lbData.TopThree[i].PlayerName;
            TopThreeRankers[i].transform.GetChild(3).GetComponent<UILabel>().text = lbData.TopThree[i].Points.ToString();
            // Prizes are looked up by rank, so rank 1 reads Prizes[0]. TopThree.Count must not
            // exceed TopThreeRankers.Length.
            TopThreeRankers[i].transform.GetChild(1).GetComponent<UILabel>().text = lbData.Prizes[lbData.TopThree[i].Rank - 1].ToString();
        }
        for (int i = 0; i < lbData.Neighbors.Count; i++)
        {
            if (!UserNeighbourRanker[i].activeSelf)
            {
                UserNeighbourRanker[i].SetActive(true);
            }
            lbData.Neighbors[i].Texture = UserNeighbourRanker[i].transform.GetChild(0).GetComponent<UITexture>();
            lbData.Neighbors[i].DownloadImage();
            if (lbData.Neighbors[i].Id == ProfileManager.MyProfile.LoginToken)
            {
                UserNeighbourRanker[i].transform.GetChild(3).GetComponent<UISprite>().spriteName = "HUD_IMG_Me content base";
            }
            UserNeighbourRanker[i].transform.GetChild(1).GetComponent<UILabel>().text = "# " + lbData.Neighbors[i].Rank;
            UserNeighbourRanker[i].transform.GetChild(2).GetComponent<UILabel>().text = lbData.Neighbors[i].Points.ToString();
        }
    }

    void AddPrizesInList(List<long> list)
    {
        // Positive means surplus rows, negative missing ones. Example: 5 rows and 3 prizes destroy
        // 2; 2 rows and 4 prizes add 2.
        int dummyCount = PrizeListGrid.transform.childCount - list.Count;
        if (dummyCount != 0)
        {
            for (int i = 0; i < Mathf.Abs(dummyCount); i++)
            {
                if (dummyCount > 0)
                {

                    // DestroyImmediate drops childCount at once, so GetChild(0) reaches the next
                    // row and the foreach below no longer sees the removed one. Destroy would
                    // leave it until the frame ends.
                    DestroyImmediate(PrizeListGrid.transform.GetChild(0).gameObject);
                }
                else if (dummyCount < 0)
                {
                    NGUITools.AddChild(PrizeListGrid.gameObject, PrizeListItem);
                    PrizeListGrid.repositionNow = true;
                }
            }
        }
        int index = 0;
        foreach (Transform child in PrizeListGrid.transform)
        {
            UILabel prizes = child.GetChild(3).GetComponent<UILabel>();

            prizes.text = list[index].ToString();

            index++;

            // Child 3 holds the prize and child 4 its 1-based place; index has already been
            // advanced.
            child.GetChild(4).GetComponent<UILabel>().text = index.ToString();

        }
    }
    /// <summary>
    /// CancelInvoke first keeps a single countdown running. A zero delay draws the label at once,
    /// and resetting lastTickTime makes that first tick subtract almost nothing.
    /// </summary>
    void ShowTimer(UILabel timertext, TimeSpan time)
    {
        lastTickTime = DateTime.Now;
        UpdateTimerText = timertext;
        TimeValue = time;
        CancelInvoke("Timer");
        InvokeRepeating("Timer", 0, 1f);
    }

    void Timer()
    {
        // Subtracts the measured wall-clock time since the last tick rather than a fixed second,
        // so late or scaled invokes do not make the countdown drift.
        TimeValue = TimeValue.Subtract(DateTime.Now.Subtract(lastTickTime));
        lastTickTime = DateTime.Now;

        if (TimeValue.TotalSeconds > 0)
        {
            // Rounds to the nearest second. Example: 1:59:59.6 rounds to 60 s and is carried into
            // 2:00:00.
            int seconds = Mathf.RoundToInt(TimeValue.Seconds + (0.001f * TimeValue.Milliseconds));
            int minutes = TimeValue.Minutes;

            if (seconds == 60)
            {
                minutes++;
                seconds = 0;
            }

            // TotalHours folds whole days into hours; 1 day 3 hours shows 27.
            int hours = (int)TimeValue.TotalHours;
            if (minutes == 60)
            {
                hours++;
                minutes = 0;
            }

            UpdateTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
        }
        else
        {
            // At zero or below, the label shows 00:00:00 and the repeating call stops.
            UpdateTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
            CancelInvoke("Timer");
        }
    }



    /// <summary>
    /// Acts only in scene index 2. true shows the score contents and hides spin-to-enter; false
    /// does the reverse.
    /// </summary>
    IEnumerator SetWinnerScreen(bool activate, float wait_time)
    {
        yield return new WaitForSeconds(wait_time);
        if (Application.loadedLevel == 2)
        {
            UserScoreContents.SetActive(activate);
            SpinToEnter.SetActive(!activate);
        }
    }

    void UpdateTournamentBar()
    {

        if (JoinDataObj.PlayerPoints < JoinDataObj.PointsRequired)
        {
            int diff = JoinDataObj.PointsRequired - JoinDataObj.PlayerPoints;
            PointsToEnter.text = diff + "";

            // The float cast avoids integer division; 150 of 600 points shows "450" remaining and
            // fills a quarter of the bar.
            EnterTournamentSlider.fillAmount = ((float)JoinDataObj.PlayerPoints / JoinDataObj.PointsRequired);
        }
        else
        {
            // Once the player reaches the requirement, the label shows the required total instead
            // of a remainder.
            PointsToEnter.text = JoinDataObj.PointsRequired + "";
            EnterTournamentSlider.fillAmount = 1;
        }

    }
    public void OnMoreBtn()
    {
        MoreContents.gameObject.SetActive(true);
        // Opens the panel with both tabs deselected and both content children hidden.
        MoreContent(false, false);
    }
    public void OnTopThreeBtn()
    {
        MoreContent(false, true);
    }
    public void OnPrizesBtn()
    {
        MoreContent(true, false);
    }
    public void HideMoreContents()
    {
        MoreContents.gameObject.SetActive(false);
    }
    /// <summary>
    /// The first flag selects tab 0 and shows child 1, the second selects tab 1 and shows child 2.
    /// OnPrizesBtn passes the first and OnTopThreeBtn the second. The tweens restart only when both
    /// flags are true.
    /// </summary>
    void MoreContent(bool isFirstSelected, bool isSecondSelected)
    {
        Transform Selection = MoreContents.transform.GetChild(0);
        string spriteName = isFirstSelected ? "HUD_BTN_Top3 Select" : "HUD_BTN_Top3 Deselect1";
        Selection.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = spriteName;
        spriteName = isSecondSelected ? "HUD_BTN_Top3 Select" : "HUD_BTN_Top3 Deselect1";
        Selection.GetChild(1).GetChild(0).GetComponent<UISprite>().spriteName = spriteName;

        MoreContents.transform.GetChild(1).gameObject.SetActive(isFirstSelected);
        MoreContents.transform.GetChild(2).gameObject.SetActive(isSecondSelected);

        if (isFirstSelected && isSecondSelected)
        {
            TweenX tween = MoreContents.transform.GetChild(1).gameObject.GetComponent<TweenX>();
            tween.ResetToBeginning();
            tween.enabled = true;
            tween = MoreContents.transform.GetChild(2).gameObject.GetComponent<TweenX>();
            tween.ResetToBeginning();
            tween.enabled = true;
        }
    }

    /// <summary>
    /// Removes the same nine handlers Awake added, so the static events stop calling this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        ServerEvents.MACHINE_JOINED -= HandleMACHINE_JOINED;
        ServerEvents.LB_UPDATE -= HandleLB_UPDATE;
        ServerEvents.POINTS_UPDATE -= HandlePOINTS_UPDATE;
        ServerEvents.TOURNAMENT_STARTED -= HandleTOURNAMENT_STARTED;
        ServerEvents.TOURNAMENT_OVER -= ServerEvents_TOURNAMENT_OVER;
        ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
        ServerEvents.TIMED_OUT -= ServerEvents_TIMED_OUT;
        ServerEvents.CONNECTION_JOINED -= ServerEvents_CONNECTION_JOINED;
        ServerEvents.STARTS_IN -= HandleSTARTS_IN;
    }
}
