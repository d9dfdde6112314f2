// The start: the prefabs the lobby loads by name.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		static UnityEngine.Object LobbyPrefab(string path)
		{
			switch (path)
			{
			default:
				return null;
			}
		}
	}
}
