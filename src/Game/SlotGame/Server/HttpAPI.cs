/*
 * Reads and writes player and game status on the game's HTTP backend and reports results through
 * optional callbacks. Each request method first checks for a connection, then sends
 * asynchronously. In the response handler it parses JSON, logs the raw text and calls back with
 * the result. On a parse or transport error it sends the text to SlotExceptionHandler and calls
 * back with null, false or a fallback status. Profile writes pass through UpdateProfile, which
 * uses a static counter to send only some of the calls it receives. The last known maintenance
 * state is kept in SERVER_Status.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using Game.SlotGame.Server;
using Game.SlotGame.Server.Exceptions;

namespace Game.SlotGame.Server
{
    /// <summary>
    /// JSON field names used as profile keys by UpdateServerWithLocalData and GetCountryCode.
    /// </summary>
    public class PutUpdateKeys
    {
        public const string LEVEL = "currentLevel";
        public const string TOTAL_COINS = "totalCoins";
        public const string TOTAL_XP = "stars";
        public const string betperline = "betPerLine";
        public const string betIndex = "betIndex";
        public const string LOCK_MASK = "machineUnlocked";
        public const string VERSION = "version";
        public const string CELEBRATION_COUNT = "celebrations";
        public const string CELEBRATION_REWARD = "reward";
        public const string TOTAL_PURCHASE = "total_iap_made";
        public const string MAJOR_JACKPOT_STATUS = "major_jackpot_status";
        public const string MIN_JACKPOT_STATUS = "mini_jackpot_status";
        public const string Min = "Min";
        public const string Major = "Major";
        public const string COUNTRY = "country";

    }

    /// <summary>
    /// Static backend calls. The URLs are built from Constants and from the login token of
    /// ProfileManager.MyProfile.
    /// </summary>
    public class HttpAPI
    {
        /// <summary>
        /// Throttle for UpdateProfile. A call that finds it at 0 sends the update and sets it to
        /// PROFILE_UPDATE_FREQUENCY. Each later call decrements it and sends nothing. If the
        /// frequency were 3, call 1 sends, calls 2 to 4 bring it down to 0 and are dropped, and
        /// call 5 sends.
        /// </summary>
        static int profileUpdateCount = 0;

        /// <summary>
        /// Starts as RUNNING. Only ServerStatusAPI changes it.
        /// </summary>
        public static ServerStatus SERVER_Status = ServerStatus.RUNNING;

        /// <summary>
        /// Builds nine parallel key and value arrays from EconomyManager and passes them to
        /// UpdateProfile, so this update is subject to the same throttle.
        /// </summary>
        public static void UpdateServerWithLocalData(Action callBack = null)
        {
            string[] updateKeys = new string[9];
            string[] updatevalues = new string[9];

            updateKeys[0] = PutUpdateKeys.LEVEL;
            updatevalues[0] = EconomyManager.currentLevel.ToString();

            // For a guest with a pending purchase, the amount is added to totalCoins, cleared and
            // saved before totalCoins is read into the array. This order makes the sent total
            // include it.
            if (PlayerLocalData.LastPurchase > 0 && PlayerLocalData.LoginTypeProp == LoginType.GUEST)
            {
                EconomyManager.totalCoins += PlayerLocalData.LastPurchase;
                PlayerLocalData.LastPurchase = 0;
                EconomyManager.SaveDataToFile(false);
            }
            updateKeys[1] = PutUpdateKeys.TOTAL_COINS;
            updatevalues[1] = EconomyManager.totalCoins.ToString();

            updateKeys[2] = PutUpdateKeys.TOTAL_XP;
            updatevalues[2] = EconomyManager.totalXp.ToString();

            updateKeys[3] = PutUpdateKeys.CELEBRATION_COUNT;
            updatevalues[3] = string.Empty;

            updateKeys[4] = PutUpdateKeys.CELEBRATION_REWARD;
            updatevalues[4] = string.Empty;

            // Each list is joined with a trailing comma, for example [2, 5] becomes "2,5,". An
            // empty list leaves an empty string.
            foreach (var celebration in EconomyManager.celebrationCount)
            {
                updatevalues[3] += celebration.ToString() + ",";
            }
            foreach (float reward in EconomyManager.celebrationReward)
            {
                // Rewards are truncated, not rounded, by the int cast: 12.7 is sent as "12".
                updatevalues[4] += ((int)reward).ToString() + ",";
            }

            updateKeys[5] = PutUpdateKeys.LOCK_MASK;
            updatevalues[5] = EconomyManager.lockMask.ToString();

            updateKeys[6] = PutUpdateKeys.VERSION;
            updatevalues[6] = EconomyManager.version.ToString();

            updateKeys[7] = PutUpdateKeys.betIndex;
            updatevalues[7] = EconomyManager.betIndex.ToString();

            updateKeys[8] = PutUpdateKeys.betperline;
            updatevalues[8] = EconomyManager.betPerLine.ToString();

            UpdateProfile(updateKeys, updatevalues, callBack);
        }

        /// <summary>
        /// Asks for jackpot winners of the given type. Only entries with a winner_token are
        /// returned. The callback gets null when there is no connection or when anything in the
        /// response handler throws.
        /// </summary>
        public static void JackpotStatus(string type, Action<List<JackpotResultData>> callBack = null)
        {
            if (API.IsInternetAvailable(false))
            {
                WWWForm form = new WWWForm();
                form.AddField("type", type);
                HTTP.Request httpRequest = new HTTP.Request("get",
                    Constants.API_END_POINT + "/users/" + ProfileManager.MyProfile.LoginToken + "/winner_jackpot.json?token=" +
                    Constants.API_ACCESS_TOKEN, form);

                httpRequest.Send((request) =>
                {
                    try
                    {
                        // The response is handled as an array with JSONObject. Each element is
                        // then turned back into text and read again with SimpleJson for the token
                        // check and for JackpotResultData.
                        JSONObject j = new JSONObject(request.response.Text);
                        Logger.UnityLog("Jackpot Status : " + request.response.Text);
                        int length = j.Count;
                        List<JackpotResultData> jrd = new List<JackpotResultData>();
                        for (int i = 0; i < length; i++)
                        {
                            JsonObject winner = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(j[i].ToString());
                            string winnertoken = APIDataParser.ParseString(winner["winner_token"]);
                            // Entries whose token parses to null are skipped, so the list can be
                            // empty but not null on success.
                            if (winnertoken != null)
                            {
                                jrd.Add(new JackpotResultData(j[i].ToString()));
                            }
                        }

                        if (callBack != null)
                        {
                            callBack(jrd);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The response may be missing, as when the request failed without a reply.
                        // A fixed text then stands in as the detail.
                        if (request != null && request.response != null)
                        {
                            // Reported silently with isReport true, so the player sees no popup
                            // for this failure.
                            SlotExceptionHandler.Handle(ex, "HttpAPI JackpotStatus", request.response.Text, true);
                        }
                        else
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI JackpotStatus", "null : may be timed out", true);
                        }

                        if (callBack != null)
                        {
                            callBack(null);
                        }
                    }
                });
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        /// <summary>
        /// Reads the maintenance state. If the JSON has a "state" value, it is uppercased and
        /// parsed as a ServerStatus name, so "running" maps to RUNNING. A missing key or any
        /// failure falls back to RUNNING. With no connection the callback gets NONE, and
        /// SERVER_Status is left as it was.
        /// </summary>
        public static void ServerStatusAPI(Action<ServerStatus> callBack)
        {
            if (API.IsInternetAvailable(false))
            {
                HTTP.Request httpRequest = new HTTP.Request("get", Constants.MAINTAINENCESERVER_URL);
                httpRequest.Send((request) =>
                {
                    try
                    {
                        JsonObject j = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(request.response.Text);
                        Logger.UnityLog("ServerStatus " + request.response.Text);
                        if (j.ContainsKey("state"))
                        {
                            // Enum.Parse throws on a name that is not in ServerStatus. That
                            // exception lands in the catch below, which also yields RUNNING.
                            SERVER_Status = (ServerStatus)System.Enum.Parse(typeof(ServerStatus), j["state"].ToString().ToUpper());
                            if (callBack != null)
                            {
                                callBack(SERVER_Status);
                            }
                        }
                        else
                        {
                            SERVER_Status = ServerStatus.RUNNING;
                            if (callBack != null)
                            {
                                callBack(SERVER_Status);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        SERVER_Status = ServerStatus.RUNNING;
                        if (request != null && request.response != null)
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI ServerStatusAPI", request.response.Text, true);
                        }
                        else
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI ServerStatusAPI", "null : may be timed out", true);
                        }

                        if (callBack != null)
                        {
                            callBack(SERVER_Status);
                        }
                    }
                });
            }
            else
            {
                if (callBack != null)
                {
                    callBack(ServerStatus.NONE);
                }
            }
        }

        /// <summary>
        /// Gets the player's tournament rewards. Every array element becomes a TournamentResultData
        /// without filtering. If any one element fails to parse, the whole call ends in the catch
        /// and the callback gets null.
        /// </summary>
        public static void TournamentStatus(Action<List<TournamentResultData>> callBack = null)
        {
            if (API.IsInternetAvailable(false))
            {
                HTTP.Request httpRequest = new HTTP.Request(
                    "get",
                    Constants.API_END_POINT + "/users/" + ProfileManager.MyProfile.LoginToken + "/get_reward.json?token=" +
                    Constants.API_ACCESS_TOKEN
                );

                httpRequest.Send((request) =>
                {
                    try
                    {
                        JSONObject j = new JSONObject(request.response.Text);
                        Logger.UnityLog("Tournament Status : " + request.response.Text);
                        int length = j.Count;
                        List<TournamentResultData> list = new List<TournamentResultData>();
                        for (int i = 0; i < length; i++)
                        {
                            list.Add(new TournamentResultData(j[i].ToString()));
                        }

                        if (callBack != null)
                        {
                            callBack(list);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (request != null && request.response != null)
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI TournamentStatus", request.response.Text, true);
                        }
                        else
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI TournamentStatus", "null : may be timed out", true);
                        }

                        if (callBack != null)
                        {
                            callBack(null);
                        }
                    }
                });
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        /// <summary>
        /// Marks the tournament entry with the given id by sending tournament_user[status]=true in
        /// a PUT. The callback gets true only when the response's success field parses as true.
        /// </summary>
        public static void UpdateTourneyStatus(string id, Action<bool> callBack)
        {
            if (API.IsInternetAvailable(false))
            {
                WWWForm form = new WWWForm();
                form.AddField("tournament_user[status]", "true");

                HTTP.Request httpRequest = new HTTP.Request(
                    "put",
                    Constants.API_END_POINT + "/tournament_users/" + id + ".json?token=" +
                    Constants.API_ACCESS_TOKEN, form);

                httpRequest.Send((request) =>
                {
                    try
                    {
                        JsonObject j = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(request.response.Text);
                        Logger.UnityLog("UpdateTourneyStatus : " + request.response.Text);
                        // bool.Parse ignores case, so both "True" and "true" from ToString count
                        // as success.
                        if (bool.Parse(j["success"].ToString()))
                        {
                            if (callBack != null)
                            {
                                callBack(true);
                            }
                        }
                        else
                        {
                            if (callBack != null)
                            {
                                callBack(false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (request != null && request.response != null)
                        {
                            // No isReport flag here, so this failure shows the server-error popup,
                            // unlike the other calls in this class, which report silently.
                            SlotExceptionHandler.Handle(ex, "HttpAPI UpdateTourneyStatus", request.response.Text);
                        }
                        else
                        {
                            SlotExceptionHandler.Handle(ex , "HttpAPI UpdateTourneyStatus", "null : may be timed out");
                        }

                        if (callBack != null)
                        {
                            callBack(false);
                        }
                    }
                });

            }
            else
            {
                // With no connection, this call also disconnects the API and raises the
                // connection-break event before calling back with false.
                API.Disconnect(false);
                ServerEvents.TriggerConnectionBreak();
                if (callBack != null)
                {
                    callBack(false);
                }
            }

        }

        /// <summary>
        /// Sends key and value pairs as one JSON object through API.Request, subject to the
        /// profileUpdateCount throttle. The callback is used only on the failure path below. A sent
        /// or throttled call never invokes it.
        /// </summary>
        public static void UpdateProfile(string[] updateKeys, string[] updateValues, Action callBack = null)
        {
            if (profileUpdateCount == 0)
            {
                // The call needs a connection, a profile, and non-empty key and value arrays of
                // equal length. Failing any of these is handled the same as being offline.
                if (API.IsInternetAvailable(false) && ProfileManager.MyProfile != null && updateKeys != null && updateKeys.Length > 0 && updateValues != null && updateValues.Length > 0 && updateKeys.Length == updateValues.Length)
                {
                    Logger.UnityLog("Update Profile");
                    // The counter is set before sending, so the next calls are dropped whether or
                    // not this request succeeds.
                    profileUpdateCount = Constants.PROFILE_UPDATE_FREQUENCY;

                    JsonObject jo = new JsonObject();

                    // Keys pair with values by index, so keys[i] gets values[i].
                    for (int i = 0; i < updateKeys.Length; i++)
                    {
                        jo.Add(updateKeys[i], updateValues[i]);
                    }

                    Logger.UnityLog("RE_UPDATE_PROFILE");
                    API.Request(APIRoutes.RE_UPDATE_PROFILE, jo);
                }
                else
                {
                    // This branch runs only when the counter is 0, so a bad call also disconnects
                    // the API and raises the connection-break event.
                    API.Disconnect(false);
                    ServerEvents.TriggerConnectionBreak();
                    if (callBack != null)
                    {
                        // For a guest with a pending purchase, that amount is taken back out of
                        // totalCoins before the callback runs.
                        if (PlayerLocalData.LastPurchase > 0 && PlayerLocalData.LoginTypeProp == LoginType.GUEST)
                        {
                            EconomyManager.totalCoins -= PlayerLocalData.LastPurchase;
                        }
                        callBack();
                    }
                }
            }
            else if (profileUpdateCount > 0)
            {
                // A throttled call only counts down, so its data is dropped rather than queued.
                profileUpdateCount--;
            }
        }

        /// <summary>
        /// Fetches the country name and saves it to the profile. There is no callback, and without
        /// a connection nothing happens.
        /// </summary>
        public static void GetCountryCode()
        {
            if (API.IsInternetAvailable(false))
            {
                HTTP.Request httpRequest = new HTTP.Request("get", Constants.API_END_POINT + "/fetch_country.json?token=" +
                    Constants.API_ACCESS_TOKEN);

                httpRequest.Send((request) =>
                {
                    try
                    {
                        JsonObject j = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(request.response.Text);

                        // This goes through the same throttle, so the country is dropped if the
                        // counter is above 0, and the call still counts toward it.
                        UpdateProfile(new string[] { PutUpdateKeys.COUNTRY }, new string[] { j["country_name"].ToString() });
                        Logger.UnityLog("Country " + j);
                    }
                    catch (Exception ex)
                    {
                        if (request != null && request.response != null)
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI GetCountryCode", request.response.Text, true);
                        }
                        else
                        {
                            SlotExceptionHandler.Handle(ex, "HttpAPI GetCountryCode", "null : may be timed out", true);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Only writes errorMessage to the Unity log, and only when the connection check passes;
        /// bugType is not read.
        /// </summary>
        public static void ReportClientBug(string bugType, string errorMessage)
        {
            if (API.IsInternetAvailable(false))
            {
                Debug.Log("Bug  : " + errorMessage);
            }
        }
    }
}
