// The start: the GamePlay scene of the scene table: the objects a machine is built into.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class SceneTable
	{
		static GameObject GamePlay()
		{
			GameObject root = Obj("UI Root");
			return root;
		}
	}
}
