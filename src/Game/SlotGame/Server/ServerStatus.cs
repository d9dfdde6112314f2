/*
 * Lists server states, with RUNNING at 0 as the default and NONE last at 3.
 */
namespace Game.SlotGame.Server
{
	using UnityEngine;
	
	public enum ServerStatus
	{
		RUNNING,
		DOWN,
		MAINTENANCE,
		NONE		
	}
}
