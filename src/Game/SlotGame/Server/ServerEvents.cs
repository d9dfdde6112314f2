/*
 * Screens listen to these static events for server and connection news, and each Trigger method
 * raises one of them. Most are raised from APIOperations.InvokeOperation, which EventProcessor
 * runs in its Update. Each trigger checks its event for null first, so raising an event with no
 * listeners does nothing. If a listener throws, the listeners after it on that event are skipped,
 * and the exception goes back to the caller of the trigger.
 */
using System;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Server and connection events for the screens. Request ids (REQUESTING_SERVER, TIMED_OUT) pair a
	/// LoadingIcon with the screen that started the request.
	/// </summary>
	public static class ServerEvents
	{
		/// <summary>
		/// Raised after API.Disconnect(true) on a multiple login or a server closure, so listeners
		/// see a connection that has already dropped.
		/// </summary>
		public static event Action CONNECTION_BREAK;
		public static event Action CONNECTION_JOINED;
		public static event Action<int> REQUESTING_SERVER;
		public static event Action<int> TIMED_OUT;
		public static event Action<string> MINOR_JACKPOT_UPDATE;
		public static event Action<string> MAJOR_JACKPOT_UPDATE;
		public static event Action<JackpotResultData> MAJOR_JACKPOT_WINNER;
		/// <summary>
		/// Raised only when the join reply's "success" reads "true", ignoring case; both objects
		/// are built from the same reply text.
		/// </summary>
		public static event Action<JoinData, LeaderBoardData> MACHINE_JOINED;
		public static event Action<LeaderBoardData> LB_UPDATE;
		/// <summary>
		/// Carries playerPoints as read by APIDataParser, so a missing or non-numeric value arrives
		/// as 0.
		/// </summary>
		public static event Action<int> POINTS_UPDATE;
		public static event Action TOURNAMENT_STARTED;
		/// <summary>
		/// Raised for the game-over push, and once for each earlier result that TournamentStatus
		/// returns after a login.
		/// </summary>
		public static event Action<TournamentResultData> TOURNAMENT_OVER;
		public static event Action<int> STARTS_IN;

		public static void TriggerConnectionBreak()
		{
			// A null event has no listeners, and raising it would throw, so the trigger skips it.
			if (CONNECTION_BREAK != null)
				CONNECTION_BREAK();
		}

		public static void TriggerConnectionJoined()
		{
			if (CONNECTION_JOINED != null)
				CONNECTION_JOINED();
		}

		public static void TriggerRequestingServer(int id)
		{
			if (REQUESTING_SERVER != null)
				REQUESTING_SERVER(id);
		}

		public static void TriggerTimedOut(int id)
		{
			if (TIMED_OUT != null)
				TIMED_OUT(id);
		}

		public static void TriggerMinorJackpotUpdate(string amount)
		{
			if (MINOR_JACKPOT_UPDATE != null)
				MINOR_JACKPOT_UPDATE(amount);
		}

		public static void TriggerMajorJackpotUpdate(string amount)
		{
			if (MAJOR_JACKPOT_UPDATE != null)
				MAJOR_JACKPOT_UPDATE(amount);
		}

		/// <summary>
		/// Null adds no result; listeners then show whatever they already hold.
		/// </summary>
		public static void TriggerMajorJackpotWinner(JackpotResultData data)
		{
			if (MAJOR_JACKPOT_WINNER != null)
				MAJOR_JACKPOT_WINNER(data);
		}

		public static void TriggerMachineJoined(JoinData joinData, LeaderBoardData leaderBoardData)
		{
			if (MACHINE_JOINED != null)
				MACHINE_JOINED(joinData, leaderBoardData);
		}

		public static void TriggerLeaderBoardUpdate(LeaderBoardData data)
		{
			if (LB_UPDATE != null)
				LB_UPDATE(data);
		}

		public static void TriggerPointsUpdate(int points)
		{
			if (POINTS_UPDATE != null)
				POINTS_UPDATE(points);
		}

		public static void TriggerTournamentStarted()
		{
			if (TOURNAMENT_STARTED != null)
				TOURNAMENT_STARTED();
		}

		/// <summary>
		/// Null adds no result; listeners then show whatever they already hold.
		/// </summary>
		public static void TriggerTournamentOver(TournamentResultData data)
		{
			if (TOURNAMENT_OVER != null)
				TOURNAMENT_OVER(data);
		}

		public static void TriggerStartsIn(int seconds)
		{
			if (STARTS_IN != null)
				STARTS_IN(seconds);
		}
	}
}
