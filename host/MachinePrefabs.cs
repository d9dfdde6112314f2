// The start: the prefabs a machine loads by name: its reel, its bonus game, the in-game UI and dialogs.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		static UnityEngine.Object MachinePrefab(string path)
		{
			switch (path)
			{
			default:
				return null;
			}
		}
	}
}
