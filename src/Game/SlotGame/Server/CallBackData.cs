/*
 * Holds an Action that takes a JsonObject together with a JsonObject value, packed as a struct.
 */
namespace Game.SlotGame.Server
{
	using UnityEngine;
	using SimpleJson;
	using System;
	
	public struct CallBackData
	{
		public Action<JsonObject> action;
		public JsonObject data ;
	}

}
