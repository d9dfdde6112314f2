using UnityEngine;

namespace Network.Data
{
	/// <summary>
	/// The reel prefab of a machine, placed in the GamePlay scene by GameController.
	/// </summary>
	public class ReelData
	{
		public GameObject reel;
	}
}
