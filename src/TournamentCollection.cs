/*
 * Keeps a set of tournament panels filled with machine details fetched from the server. Once at
 * start, and again every 30 seconds of frame time, a coroutine sends one joinMachine request per
 * machine index, half a second apart. Each reply becomes a CacheData stored in Cache at the index
 * that was current when its request went out. After the last request, Refresh copies every slot to
 * the TournamentInformation panel at the same index. While isRefreshing is set, the timer pauses
 * and replies are only cached; once it is cleared, replies go straight to their panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using Game.SlotGame.Server;

public class TournamentCollection : MonoBehaviour
{
    private const string SUCCES = "success";
    private const string PLAYER_ID = "playerId";
    private const string MACHINE_ID = "machineId";
    private const string TOURNAMENT_ID = "tournamentId";
    private const string MACHINE_NAME = "machineName";
    private const string STARTS_IN = "startsIn";
    private const string ENDS_IN = "endsIn";
    private const string LEVEL = "level";
    private const string PLAYER_POINTS = "playerPoints";
    private const string POINTS_REQUIRED = "pointsRequired";
    private const string GAME_PROGRESS = "gameProgress";
    private const string TOURNAMENT_START = "tournamentStart";
    private const string ROUTE = "route";

    /// <summary>
    /// Seconds between consecutive joinMachine requests in a pass; the first goes out after 0.5 s
    /// and the ninth after about 4.5 s.
    /// </summary>
    private const float MaxTime = 0.5f;
    /// <summary>
    /// Seconds of frame time, counted only while no pass is running, before Update starts a new
    /// pass.
    /// </summary>
    private const float refreshRate = 30f;

    /// <summary>
    /// Parent whose child TournamentInformation components Awake collects as the panels.
    /// </summary>
    public Transform List;
    /// <summary>
    /// Panels filled by Refresh and Callback; panel i shows Cache[i], which holds the reply for
    /// JoinMachineAt(i).
    /// </summary>
    public TournamentInformation[] Tournamenten;
    /// <summary>
    /// One entry per panel, sized in Awake; replies overwrite their slot, and Refresh copies all
    /// slots to the panels.
    /// </summary>
    public CacheData[] Cache;

    /// <summary>
    /// Slot in Cache of the request being sent. LoopThroughMachines sets it just before each
    /// request, and the request's callback keeps it for its reply.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Seconds accumulated toward refreshRate; reset to zero when a pass starts.
    /// </summary>
    public float refreshTimer = 0;
    /// <summary>
    /// True while an Update-started pass runs: Update stops counting and Callback only caches.
    /// Refresh clears it, and the pass started from Start leaves it false.
    /// </summary>
    public bool isRefreshing = false;

    #region Event Handlers
    /// <summary>
    /// Handlers are attached here and detached with the same delegates in OnDisable, so the static
    /// events hold this component only while it is enabled; a disabled collection receives no
    /// server events.
    /// </summary>
    private void OnEnable()
    {
        ServerEvents.MACHINE_JOINED += HandleMACHINE_JOINED;
        ServerEvents.LB_UPDATE += HandleLB_UPDATE;
        ServerEvents.POINTS_UPDATE += HandlePOINTS_UPDATE;
        ServerEvents.TOURNAMENT_STARTED += HandleTOURNAMENT_STARTED;
        ServerEvents.TOURNAMENT_OVER += ServerEvents_TOURNAMENT_OVER;
        ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
        ServerEvents.CONNECTION_JOINED += ServerEvents_CONNECTION_JOINED;
        ServerEvents.STARTS_IN += HandleSTARTS_IN;
        ServerEvents.TIMED_OUT += ServerEvents_TIMED_OUT;
    }

    void OnDisable()
    {
        ServerEvents.MACHINE_JOINED -= HandleMACHINE_JOINED;
        ServerEvents.LB_UPDATE -= HandleLB_UPDATE;
        ServerEvents.POINTS_UPDATE -= HandlePOINTS_UPDATE;
        ServerEvents.TOURNAMENT_STARTED -= HandleTOURNAMENT_STARTED;
        ServerEvents.TOURNAMENT_OVER -= ServerEvents_TOURNAMENT_OVER;
        ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
        ServerEvents.CONNECTION_JOINED -= ServerEvents_CONNECTION_JOINED;
        ServerEvents.STARTS_IN -= HandleSTARTS_IN;
        ServerEvents.TIMED_OUT -= ServerEvents_TIMED_OUT;
    }

    /// <summary>
    /// This and the other server event handlers only write their arguments to the log.
    /// </summary>
    private void HandleSTARTS_IN(int obj)
    {
        Debug.Log("--------- HandleSTARTS_IN " + obj);
    }

    private void ServerEvents_CONNECTION_JOINED()
    {
        Debug.Log("--------- ServerEvents_CONNECTION_JOINED");
    }

    private void ServerEvents_TIMED_OUT(int obj)
    {
        Debug.Log("--------- ServerEvents_TIMED_OUT " + obj);
    }

    /// <summary>
    /// Reply to the getConnector request from SignInAndJoin; it only logs. The null check comes
    /// first because the indexing below needs an object.
    /// </summary>
    void LoginResponse(SimpleJson.JsonObject response)
    {
        Debug.Log("--------- LoginResponse response : " + response);
        if (response == null)
        {
            Debug.Log("------- LoginResponse - Response is null");
            return;
        }

        if (response["message"].ToString() == "User is already logged in" || response["code"].ToString() == "500")
        {
            Debug.Log("------- LoginResponse - Can't login");
            return;
        }
    }

    private void ServerEvents_CONNECTION_BREAK()
    {
        Debug.Log("--------- ServerEvents_CONNECTION_BREAK");
    }

    private void ServerEvents_TOURNAMENT_OVER(TournamentResultData data)
    {
        Debug.Log("--------- ServerEvents_TOURNAMENT_OVER TournamentResultData : " + data);
    }

    private void HandleTOURNAMENT_STARTED()
    {
        Debug.Log("--------- HandleTOURNAMENT_STARTED");
    }

    private void HandlePOINTS_UPDATE(int obj)
    {
        Debug.Log("--------- HandlePOINTS_UPDATE " + obj);
    }

    private void HandleLB_UPDATE(LeaderBoardData obj)
    {
        Debug.Log("--------- HandleLB_UPDATE LeaderBoardData : " + obj);
    }

    /// <summary>
    /// Writes each join and leaderboard field to the log on its own line.
    /// </summary>
    private void HandleMACHINE_JOINED(JoinData obj, LeaderBoardData lbData)
    {
        Debug.Log("--------- HandleMACHINE_JOINED - JoinData : " + obj + " LBDATA : " + lbData);

        Debug.Log("JoinData");
        Debug.Log("TournamentName : " + obj.TournamentName);
        Debug.Log("LevelDesc : " + obj.LevelDesc);
        Debug.Log("PlayerPoints : " + obj.PlayerPoints);
        Debug.Log("PointsRequired : " + obj.PointsRequired);
        Debug.Log("StartsIn : " + obj.StartsIn);
        Debug.Log("EndsIn : " + obj.EndsIn);
        Debug.Log("LeaderBoardData");
        Debug.Log("MachineNumber : " + lbData.MachineNumber);
        Debug.Log("Players : " + lbData.Players);
        Debug.Log("PrizePool : " + lbData.PrizePool);
    }
 
    /// <summary>
    /// Calls Disconnect first, then branches on API.state as it reads after that call: when logged
    /// out it joins the Arabian machine through JoinMachine(); otherwise it requests a connector,
    /// passing false as an extra argument only when show is true.
    /// </summary>
    void SignInAndJoin(bool show = false)
    {
        Logger.UnityLog("SignInAndJoin called " + API.state);
        API.Disconnect(false);

        if (API.state == OnlineState.LOGGED_OUT)
        {
            JoinMachine();
            return;
        }

        if (!(show))
        {
            API.Request("gate.gateHandler.getConnector", (response) => { LoginResponse(response); });
            return;
        }

        API.Request("gate.gateHandler.getConnector", (response) => { LoginResponse(response); }, false);
    }
    #endregion

    /// <summary>
    /// Maps a pass index to a machine type in case order, 0 Roman through 9 Casino; any other index
    /// sends nothing. A pass only reaches 0 to 8.
    /// </summary>
    private void JoinMachineAt(int index)
    {
        switch (index)
        {
            // ROMAN TYPE
            case 0:
                JoinMachine(MachineType.Roman);
                break;

                // ARABIAN TYPE
            case 1:
                JoinMachine(MachineType.Arabian);
                break;

                //Pirate Type
            case 2:
                JoinMachine(MachineType.Pirate);
                break;

                // RACING TYPE
            case 3:
                JoinMachine(MachineType.Racing);
                break;

                // Egypt Type
            case 4:
                JoinMachine(MachineType.Egyptian);
                break;

            case 5:
                JoinMachine(MachineType.BurlesqueController);
                break;

                // UnderWater
            case 6:
                JoinMachine(MachineType.Underwater);
                break;

                //Sports
            case 7:
                JoinMachine(MachineType.Sports);
                break;

                //Cities

            case 8:
                JoinMachine(MachineType.Cities);
                break;

                // Casino Slot
            case 9:
                JoinMachine(MachineType.Casino);
                break;
        }
    }

    /// <summary>
    /// Counts frame time only while no pass is running, so the 30 seconds run from the end of one
    /// pass to the start of the next; the &gt; test fires on the first frame past 30 s.
    /// </summary>
    void Update()
    {
        if (isRefreshing)
        {
            return;
        }

        refreshTimer += Time.deltaTime;

        if (refreshTimer > refreshRate)
        {
            // Set before starting the coroutine so the next frame returns early and a second pass
            // can't overlap this one.
            isRefreshing = true;
            refreshTimer = 0;
            StartCoroutine(LoopThroughMachines());
        }
    }

    /// <summary>
    /// Sends one request every MaxTime seconds for indices 0 through 8, then calls Refresh. Frame
    /// time is summed in counter and any overshoot is dropped on reset: at 60 fps counter passes
    /// 0.5 after about 30 frames, so each gap is a little over half a second.
    /// </summary>
    IEnumerator LoopThroughMachines()
    {
        Debug.Log("------- LoopThroughMachines - Starts");
        float counter = 0;
        // Local loop flag, cleared once index 8 has been sent; inside this method it hides the
        // component's enabled property.
        bool enabled = true;
        int index = 0;

        while (enabled)
        {
            counter += Time.deltaTime;

            if (counter >= MaxTime)
            {
                counter = 0;

                Debug.Log("------- LoopThroughMachines - Load with index " + index);
                // Written just before JoinMachineAt so JoinMachine copies this index into its
                // callback.
                currentIndex = index;
                JoinMachineAt(index);

                index += 1;
                if (index > 8)
                {
                    enabled = false;
                }
            }

            yield return null;
        }
        // Cache holds only the replies that arrived during the pass; the rest reach their panels
        // later through Callback.
        Refresh();
        Debug.Log("------- LoopThroughMachines - Ends");


    }




    /// <summary>
    /// Joins the Arabian machine; its reply is cached at whatever currentIndex holds when this is
    /// called.
    /// </summary>
    private void JoinMachine()
    {
        JoinMachine(MachineType.Arabian);
    }

    private void JoinMachine(MachineType machineType)
    {
        Debug.Log("------- JoinMachine - " + machineType);
        // The lambda captures this local rather than the field, which the loop will have moved on
        // before the reply arrives.
        int index = currentIndex;
        API.Request("connector.entryHandler.joinMachine", (data) => { Callback(data, index); }, new object[] { machineType });
    }

    /// <summary>
    /// Same request with a caller-supplied callback; its reply is neither cached nor shown.
    /// </summary>
    private void JoinMachine(System.Action<SimpleJson.JsonObject> callback, MachineType machineType)
    {
        API.Request("connector.entryHandler.joinMachine", callback, new object[] { machineType });
    }

    /// <summary>
    /// A null response still yields an entry holding the default placeholder values. A reply that
    /// comes after the pass's Refresh goes to its panel at once.
    /// </summary>
    private void Callback(SimpleJson.JsonObject data, int index)
    {
        // Parses the reply into strings, keeping placeholders for keys it lacks.
        CacheData cachedData = new CacheData(data);
        Cache[index] = cachedData;
        if (!isRefreshing)
        {
            Tournamenten[index].OnReceivedData(cachedData);
        }
    }

    /// <summary>
    /// Pushes every cached entry to the panel at the same index; both arrays have the same length
    /// because Awake sized Cache from the panel count. Clearing isRefreshing afterwards restarts
    /// the timer from zero and lets later replies update panels directly.
    /// </summary>
    void Refresh()
    {
        int amount = Tournamenten.Length;

        for (int i = 0; i < amount; i++)
        {
            Tournamenten [i].OnReceivedData(Cache[i]);
        }
        isRefreshing = false;
    }
    #region Core



    /// <summary>
    /// Collects the panels and sizes Cache to match, so index i names the same panel in both
    /// arrays; it runs before Start, so the first pass finds both ready.
    /// </summary>
    void Awake()
    {
        Tournamenten = List.GetComponentsInChildren<TournamentInformation>();
        int items = Tournamenten.Length;
        Cache = new CacheData[items];

        for (int i = 0; i < items; i++)
        {
            Cache[i] = new CacheData();
        }
    }

    void Start()
    {
        // The first pass runs only when the internet check passes and the client is logged out;
        // otherwise nothing is requested until Update starts a pass after 30 seconds.
        if (API.IsInternetAvailable(false) && API.state == OnlineState.LOGGED_OUT)
        {
            Logger.UnityLog("Request Count 1" + API.RequestsCount);
            ServerEvents.TriggerRequestingServer(3);

            // Started without setting isRefreshing, so replies in this pass go to their panels at
            // once while Update keeps counting.
            StartCoroutine(LoopThroughMachines());
        }
        else
        {
            Debug.Log("------- Start - Can't Log in");
        }
    }

    #endregion
}

/// <summary>
/// Parsed joinMachine reply held as strings. Being Serializable, the Cache array's entries show in
/// the Unity inspector.
/// </summary>
[Serializable]
public struct CacheData
{
    private const string SUCCES = "success";
    private const string PLAYER_ID = "playerId";
    private const string MACHINE_ID = "machineId";
    private const string TOURNAMENT_ID = "tournamentId";
    private const string MACHINE_NAME = "machineName";
    private const string STARTS_IN = "startsIn";
    private const string ENDS_IN = "endsIn";
    private const string LEVEL = "level";
    private const string PLAYER_POINTS = "playerPoints";
    private const string POINTS_REQUIRED = "pointsRequired";
    private const string GAME_PROGRESS = "gameProgress";
    private const string TOURNAMENT_START = "tournamentStart";
    private const string ROUTE = "route";

    public string Succes;
    public string MachineID;
    public string TournamentID;
    public string MachineName;
    public string StartsIn;
    public string EndsIn;
    public string Level;
    public string PlayerPoints;
    public string TournamentStart;

    /// <summary>
    /// With null data, every field keeps its placeholder. With data, each key is converted with
    /// ToString; a key the reply lacks or holds null keeps its placeholder.
    /// </summary>
    public CacheData(SimpleJson.JsonObject data = null)
    {
        string tempSucces = "false";
        string tempMachinID = "0";
        string tempTournmentID = "0";
        string tempMachineName = "Default Name";
        string tempStartsIn = "0";
        string tempEndsIn = "0";
        string tempLevel = "0 - 1";
        string tempPlayerPoints = "0";
        string tempStart = "false";

        if (data != null)
        {
            tempSucces = Read(data, SUCCES, tempSucces);
            tempMachinID = Read(data, MACHINE_ID, tempMachinID);
            tempTournmentID = Read(data, TOURNAMENT_ID, tempTournmentID);
            tempMachineName = Read(data, MACHINE_NAME, tempMachineName);
            tempStartsIn = Read(data, STARTS_IN, tempStartsIn);
            tempEndsIn = Read(data, ENDS_IN, tempEndsIn);
            tempLevel = Read(data, LEVEL, tempLevel);
            tempPlayerPoints = Read(data, PLAYER_POINTS, tempPlayerPoints);
            tempStart = Read(data, TOURNAMENT_START, tempStart);
        }

        Succes = tempSucces;
        MachineID = tempMachinID;
        TournamentID = tempTournmentID;
        MachineName = tempMachineName;
        StartsIn = tempStartsIn;
        EndsIn = tempEndsIn;
        Level = tempLevel;
        PlayerPoints = tempPlayerPoints;
        TournamentStart = tempStart;
    }

    /// <summary>
    /// Returns the value's ToString when the key is present and non-null: a reply with startsIn 120
    /// yields "120", and one without level yields "0 - 1".
    /// </summary>
    private static string Read(SimpleJson.JsonObject data, string key, string placeholder)
    {
        object value;
        return data.TryGetValue(key, out value) && value != null ? value.ToString() : placeholder;
    }
}
