/*
 * Lists two login kinds, FB and GUEST, with FB at 0 as the default value.
 */
namespace Game.SlotGame.Server
{
	using UnityEngine;
	
	public enum LoginType
	{
		FB,
		GUEST
	}
}
