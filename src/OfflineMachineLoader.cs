/*
 * Loads a machine from the Resources folder named by its numeric machine type. LoadMachine shows
 * the loading screen and starts LoadOfflineMachine without waiting for it. That coroutine sorts
 * the folder's prefabs into the reel, the mini game and dialog boxes, and passes the first math
 * model to the controller. It then awaits GameController's reel, mini game and UI setup in that
 * order, and those steps fire the events LoadGame polls for.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Network;
using Network.Data;

public class OfflineMachineLoader : IMachineLoader
{
    private string path = "Machines/";

    public IEnumerator LoadMachine(MachineType iMachineType)
    {

        yield return new WaitForSeconds(0.1f);
        EventManager.ShowLoadingScreen (iMachineType);
        Audiomanager.Audio.StopMusic(Music.LobbyMusic);
		GameController.isShowingLoadingScreen = true;
        CoroutineStarter.Instance.StartCoroutine(LoadOfflineMachine(iMachineType));

		yield return null;
    }

    public IEnumerator LoadOfflineMachine(MachineType machine)
    {
        
		// For example, a machine type with value 3 loads from "Machines/3".
		string tempPath = path + ((int)machine);
		
		GameObject[] prefabs = Resources.LoadAll<GameObject >(tempPath);
        TextAsset[] miniGameText = Resources.LoadAll<TextAsset>(tempPath);
        MathModelServerData[] mathModel = Resources.LoadAll<MathModelServerData>(tempPath);

        GameObject reel = null;
        GameObject miniGame = null;
        var dialogueBoxes = new List<GameObject>();
        //figure out the reel and minigame prefabs.
        foreach (var prefab in prefabs)
        {
            // Names are matched case-insensitively, so a later match replaces an earlier one.
            // Names containing "screen" are skipped, and every other prefab is treated as a dialog
            // box.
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
        // Only the first math model found is used, so the folder must contain at least one.
        var mathData = mathModel[0];

        GameController.ControllerInstance.SetMathModelNetwork(mathData);

        ReelData reelData = new ReelData();

        reelData.reel = reel;

        yield return CoroutineStarter.Instance.StartCoroutine(GameController.SetSlotMachineView(reelData));

        MiniGameServerData bonusGameData = new MiniGameServerData();
        // The mini-game text is optional. Without it, tempminiGameMath is left unset and only the
        // prefab is passed on.
        if (miniGameText.Length > 0)
        {
            bonusGameData.tempminiGameMath = miniGameText[0].text;
        }
        
        bonusGameData.miniGameSceneName = string.Empty;
        bonusGameData.bundleData = miniGame;
        yield return CoroutineStarter.Instance.StartCoroutine(GameController.SetMiniGame(bonusGameData));

        InGameUIServerData inGameUI = new InGameUIServerData();

        Object[] commonNGUIObjects = Resources.LoadAll("Machines/Common/NGUI");
        inGameUI.EffectObjectsArray = Resources.LoadAll("Machines/Common/UI");

        // The array is sized exactly, with dialog boxes first and then the common NGUI objects.
        // For example, 2 boxes plus 5 common objects fill slots 0–1 and 2–6.
        inGameUI.UIObjectsArray = new Object[commonNGUIObjects.Length + dialogueBoxes.Count];

        var idx = 0;

        for (var i = 0; i < dialogueBoxes.Count; i++)
        {
            inGameUI.UIObjectsArray[idx++] = dialogueBoxes[i];
        }

        for (var i = 0; i < commonNGUIObjects.Length; i++)
        {
            inGameUI.UIObjectsArray[idx++] = commonNGUIObjects[i];
        }

        yield return CoroutineStarter.Instance.StartCoroutine(GameController.SetInGameUI(inGameUI));
    }
}
