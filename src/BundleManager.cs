using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Network.Data;
using SimpleJson;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// Loads a downloaded machine from its saved files and builds it the way OfflineMachineLoader
	/// builds a machine from Resources. The graphic bundle file lists the machine's prefabs
	/// ({"prefabs":["Machines/5/reel_5", ...]}), the math file is the JSON that
	/// MathModelServerData.FromJson reads, and the mini-game file is the bonus game's table as text.
	/// </summary>
	public class BundleManager
	{
		public IEnumerator LoadBundleFromFileAsync(string bundlePath, string mathPath, string miniGamePath, bool isEmptyMinigame)
		{
			GameObject reel = null;
			GameObject miniGame = null;
			var dialogueBoxes = new List<GameObject>();

			// Prefab roles come from names, as for offline machines.
			foreach (GameObject prefab in LoadPrefabs(bundlePath))
			{
				if (prefab.name.ToLower().Contains("reel_"))
				{
					reel = prefab;
				}
				else if (prefab.name.ToLower().Contains("minigame_"))
				{
					miniGame = prefab;
				}
				else if (!prefab.name.ToLower().Contains("screen"))
				{
					dialogueBoxes.Add(prefab);
				}
			}
			MathModelServerData mathData = MathModelServerData.FromJson(File.ReadAllText(mathPath));
			GameController.ControllerInstance.SetMathModelNetwork(mathData);
			yield return null;

			ReelData reelData = new ReelData();
			reelData.reel = reel;
			yield return CoroutineStarter.Instance.StartCoroutine(GameController.SetSlotMachineView(reelData));

			MiniGameServerData bonusGameData = new MiniGameServerData();
			if (!isEmptyMinigame && File.Exists(miniGamePath))
			{
				bonusGameData.tempminiGameMath = File.ReadAllText(miniGamePath);
			}
			bonusGameData.miniGameSceneName = string.Empty;
			bonusGameData.bundleData = miniGame;
			yield return CoroutineStarter.Instance.StartCoroutine(GameController.SetMiniGame(bonusGameData));

			InGameUIServerData inGameUI = new InGameUIServerData();
			inGameUI.EffectObjectsArray = Resources.LoadAll("Machines/Common/UI");
			inGameUI.UIObjectsArray = dialogueBoxes.Cast<Object>().Concat(Resources.LoadAll("Machines/Common/NGUI")).ToArray();
			yield return CoroutineStarter.Instance.StartCoroutine(GameController.SetInGameUI(inGameUI));
		}

		private static List<GameObject> LoadPrefabs(string bundlePath)
		{
			var prefabs = new List<GameObject>();
			JsonObject bundle = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(File.ReadAllText(bundlePath));
			foreach (object name in (JsonArray)bundle["prefabs"])
			{
				GameObject prefab = Resources.Load(name.ToString(), typeof(GameObject)) as GameObject;
				if (prefab != null)
				{
					prefabs.Add(prefab);
				}
			}
			return prefabs;
		}
	}
}
