using System;
using SimpleJson;
using UnityEngine;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Carries out queued server events on the main loop: login, replies for the requesters,
	/// tournament and jackpot pushes, and the error notices.
	/// </summary>
	public static class APIOperations
	{
		public static void InvokeOperation(APIOperationData op)
		{
			JsonObject data = op.Data as JsonObject;

			switch (op.Operation)
			{
				case Operations.OP_LOGIN_SUCCESSFUL:
					OnLogin(op.Route, data);
					break;

				// A join reply carries the tournament (JoinData keys) and its leaderboard
				// (LeaderBoardData keys) side by side.
				case Operations.OP_JOIN_REQUEST:
					API.InvokeCallback(op.Route, data);
					if (data != null && APIDataParser.ParseString(data["success"]).ToLower() == "true")
					{
						ServerEvents.TriggerMachineJoined(new JoinData(data.ToString()), new LeaderBoardData(data.ToString()));
					}
					break;

				case Operations.OP_SPIN_STATUS:
				case Operations.OP_MY_FRIEND:
				case Operations.OP_UPDATE_PROFILE:
					API.InvokeCallback(op.Route, data);
					break;

				case Operations.OP_SERVER_ERROR:
					string error = Convert.ToString(op.Data);
					Logger.UnityLog("Server error : " + error);
					// An error while logging in ends that login, so its requesters hear about it.
					if (API.state == OnlineState.LOGGING_IN)
					{
						API.LoginFailed();
					}
					ShowNotice(error == "Update" ? PopUpConstants.NEW_UPDATE : PopUpConstants.CONNECTION_LOST);
					break;

				case Operations.OP_REPORT_SERVER:
					HttpAPI.ReportClientBug(op.Route, Convert.ToString(op.Data));
					break;

				case Operations.OP_MULTIPLE_LOGIN:
					API.Disconnect(true);
					ShowNotice(PopUpConstants.MULTI_LOGIN);
					ServerEvents.TriggerConnectionBreak();
					break;

				case Operations.OP_SERVER_CLOSED:
					API.Disconnect(true);
					ShowNotice(PopUpConstants.MAINTAINENANCE);
					ServerEvents.TriggerConnectionBreak();
					break;

				case Operations.OP_SERVER_MAINTENANCE:
					ShowNotice(PopUpConstants.PRE_MAINTAINENANCE);
					break;

				case Operations.OP_LB_UPDATE:
					ServerEvents.TriggerLeaderBoardUpdate(new LeaderBoardData(data.ToString()));
					break;

				case Operations.OP_GAME_OVER:
					ServerEvents.TriggerTournamentOver(new TournamentResultData(data.ToString()));
					break;

				case Operations.OP_BROADCAST_RE:
					ServerEvents.TriggerPointsUpdate(APIDataParser.ParseInt(data["playerPoints"]));
					break;

				case Operations.OP_GAME_STARTED:
					ServerEvents.TriggerTournamentStarted();
					break;

				case Operations.OP_CALCULATION_TIME:
					ServerEvents.TriggerStartsIn(APIDataParser.ParseInt(data["startsIn"]));
					break;

				case Operations.OP_JACKPOT:
					ServerEvents.TriggerMinorJackpotUpdate(APIDataParser.ParseString(data[PutUpdateKeys.Min]));
					ServerEvents.TriggerMajorJackpotUpdate(APIDataParser.ParseString(data[PutUpdateKeys.Major]));
					break;

				case Operations.OP_JACKPOT_WINNER:
					ServerEvents.TriggerMajorJackpotWinner(new JackpotResultData(data.ToString()));
					break;
			}
		}

		/// <summary>
		/// The enter route brings the user's profile and completes the login; the gate route then
		/// answers the login requesters with the enter reply, or with null when the login failed.
		/// </summary>
		private static void OnLogin(string route, JsonObject data)
		{
			if (route == APIRoutes.RE_ENTER)
			{
				// A login given up in the meantime (timeout, disconnect) stays logged out.
				if (data == null || API.state != OnlineState.LOGGING_IN)
					return;

				string json = data.ToString();
				ProfileManager.AddProfile(json);
				ProfileManager.MyProfile = ProfileManager.GetProfile(APIDataParser.ParseString(data["id"]));
				API.state = OnlineState.LOGGED_IN;

				// A Facebook player's progress lives on the server; a guest keeps the local save.
				if (PlayerLocalData.LoginTypeProp == LoginType.FB)
				{
					ProfileManager.MyProfile.UpdateLocalWithServerData(json);
				}

				// Tournament results not yet taken (a collect that failed) are shown again.
				HttpAPI.TournamentStatus(results =>
				{
					if (results != null)
						results.ForEach(ServerEvents.TriggerTournamentOver);
				});
			}
			else if (data == null)
			{
				API.LoginFailed();
			}
			else
			{
				API.InvokeCallback(APIRoutes.RE_CONNECT, data);
			}
		}

		private static void ShowNotice(PopUpStrings texts)
		{
			if (GeneralPopUpSingle.instance != null)
			{
				GeneralPopUpSingle.ShowPopUp(texts);
			}
		}
	}
}
