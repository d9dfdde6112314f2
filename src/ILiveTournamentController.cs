using Game.SlotGame.Server;

namespace Game.UI
{
	/// <summary>
	/// Controller of the live tournament screen: takes the server's join replies and the player's
	/// state, and passes what the view shows on to the model.
	/// </summary>
	public interface ILiveTournamentController
	{
		void MachineJoined(JoinData joinData, LeaderBoardData leaderBoardData);
		void SetIsInternetAvailable(bool state);
		void SetIsLoggedIn(bool state);
		void SetCurrentLevel(int currentLevel);
	}
}
