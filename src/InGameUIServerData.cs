using UnityEngine;

namespace Network.Data
{
	/// <summary>
	/// Prefabs of a machine's in-game UI: dialogs and common NGUI objects go under the UI camera,
	/// effects under the effects camera.
	/// </summary>
	public class InGameUIServerData
	{
		public Object[] UIObjectsArray;
		public Object[] EffectObjectsArray;
	}
}
