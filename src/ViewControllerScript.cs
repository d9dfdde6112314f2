/*
 * Builds the in-game UI from server-supplied prefabs, decides whether to add the tutorial, and
 * hides or restores the view around mini-games.
 */
using UnityEngine;
using Network.Data;

public class ViewControllerScript : MonoBehaviour
{
	// Variables
    public GameObject UICameraObj;
	public GameObject EffectsCameraObj;
	
	public void InstantiateUiObjects(InGameUIServerData data) {
		for(int i = 0; i < data.UIObjectsArray.Length; i++) {
			// UI prefabs become NGUI children of the UI camera; effect prefabs are spawned at the
			// origin, then put under the effects camera with local position reset.
			NGUITools.AddChild(UICameraObj,data.UIObjectsArray[i]);
		}
		
		for(int i = 0; i < data.EffectObjectsArray.Length; i++) {
			GameObject spawnedObj = Instantiate(data.EffectObjectsArray[i],new Vector3(0,0,0),Quaternion.identity) as GameObject;
			spawnedObj.transform.parent = EffectsCameraObj.transform;
			spawnedObj.transform.localPosition = new Vector3(0,0,0);
		}

		// Any XP marks the tutorial as seen.
		if(EconomyManager.totalXp >0)
			PlayerPrefs.SetInt("Tutorial", 1);
		
		// Shown if requested from settings, or on a Roman machine for a zero-XP player who has not
		// seen it.
		if(SettingDialogBox.ShowTutorial || (GameController.ControllerInstance.MachineType == MachineType.Roman && PlayerPrefs.GetInt("Tutorial", 0) == 0 && EconomyManager.totalXp == 0)) {
			NGUITools.AddChild(UICameraObj, Resources.Load<GameObject>("Tutorial"));
			PlayerPrefs.SetInt("Tutorial", 1);
			SettingDialogBox.ShowTutorial = false;
		}
		
		// Announced only after the UI and any tutorial are in place.
		EventManager.UIInGameLoaded();
	}

	public void MiniGameStarted()
	{
		UICameraObj.BroadcastMessage("BonusGameExited");

		gameObject.SetActive(false);

		BottomPanelScript.DeactiveBottomPanel();
	}

	public void MiniGameStopped(float lTotalCoins, float lTotalDiamonds, int lWinninedCoins)
	{
		BottomPanelScript.ActiveBottomPanel();
		gameObject.SetActive(true);
	}

	public void ChangeSpinButtonText()
	{
		// Clearing the auto-spin count before the broadcast stops further automatic spins.
		GameController.ControllerInstance.AutoSpinCount = 0;
		UICameraObj.BroadcastMessage("BonusGameExited");
	}

	public void UpdateSpinBtnText()
	{
		UICameraObj.BroadcastMessage("UpdateText");
	}
}
