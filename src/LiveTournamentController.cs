/*
 * Connects a live tournament model to its view, and keeps the latest join reply and the connection
 * flags it is given.
 */
using Game.SlotGame.Server;

namespace Game.UI
{
	/// <summary>
	/// Hands the model to the view and keeps what the server last said about the tournament.
	/// </summary>
	public class LiveTournamentController : ILiveTournamentController
	{
		private readonly ILiveTournamentModel _model;
		private readonly ILiveTournamentView _view;

		private JoinData _joinData;
		private LeaderBoardData _leaderBoardData;
		private bool _isInternetAvailable;
		private bool _isLoggedIn;

		public LiveTournamentController(ILiveTournamentModel model, ILiveTournamentView view)
		{
			_model = model;
			_view = view;
			// The view gets the model once, here; later level changes reach that same model
			// through SetCurrentLevel.
			_view.SetModel(_model);
		}

		public void MachineJoined(JoinData joinData, LeaderBoardData leaderBoardData)
		{
			_joinData = joinData;
			_leaderBoardData = leaderBoardData;
		}

		public void SetIsInternetAvailable(bool state)
		{
			_isInternetAvailable = state;
		}

		public void SetIsLoggedIn(bool state)
		{
			_isLoggedIn = state;
		}

		public void SetCurrentLevel(int currentLevel)
		{
			// Only the level is passed on to the model; the join data and the flags stay in this
			// controller.
			_model.SetCurrentLevel(currentLevel);
		}
	}
}
