using UnityEngine;

namespace Network.Data
{
	/// <summary>
	/// A machine's bonus game: its prefab and the text of its prize table, which the game reads
	/// when the LoadMiniGame event hands it over.
	/// </summary>
	public class MiniGameServerData
	{
		public GameObject bundleData;
		public string tempminiGameMath;
		public string miniGameSceneName;
	}
}
