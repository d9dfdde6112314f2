/*
 * Lists operation codes numbered implicitly from 0 in declaration order, so OP_SERVER_ERROR is 0
 * and OP_MY_FRIEND is 19, and inserting a member renumbers every later one.
 */
namespace Game.SlotGame.Server
{
	using UnityEngine;
	
	public enum Operations
	{
		OP_SERVER_ERROR,
		OP_LOGIN_SUCCESSFUL,
		OP_API_REQUEST,
		OP_LB_UPDATE,
		OP_GAME_OVER,
		OP_CALLBACK,
		OP_HIDE_LOADING,
		OP_BROADCAST_RE,
		OP_JOIN_REQUEST,
		OP_GAME_STARTED,
		OP_SPIN_STATUS,
		OP_JACKPOT,
		OP_JACKPOT_WINNER,
		OP_MULTIPLE_LOGIN,
		OP_SERVER_MAINTENANCE,
		OP_SERVER_CLOSED,
		OP_REPORT_SERVER,
		OP_CALCULATION_TIME,
		OP_UPDATE_PROFILE,
		OP_MY_FRIEND

	}
}
