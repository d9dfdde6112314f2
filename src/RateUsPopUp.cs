/*
 * Shows a rate-the-app popup through a static instance. Awake sets the instance and hides the
 * popup at once. Show opens it only while the app is not marked as rated. Any button closes the
 * popup first and then acts on the button's name.
 */
using System.Collections.Generic;
using Game.SlotGame.Server;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

using System;


public class RateUsPopUp:MonoBehaviour {

	private static RateUsPopUp instance;

	private Action callBack;

	private void Awake() {
		instance = this;

		instance.gameObject.SetActive(false);
	}

	void OnDestroy() {
		instance = null;
	}

	public static void Show() {
		if (!PlayerLocalData.IsAppRated) {
			instance.gameObject.SetActive(true);
		}

	}

	public void OnButtonClick(GameObject button) {
		instance.gameObject.SetActive(false);

		// The stored callback runs at most once, because it is cleared right after it is called.
		if (callBack != null) {
			callBack();
			callBack = null;
		}

		switch (button.name) {
			case "NeverBtn":
			PlayerLocalData.IsAppRated = true;
			string nameOfEvent = Constants.CustomEvents.NeverBtnPressed.ToString();
			Dictionary<string, object> properties1 = new Dictionary<string, object>();
			properties1.Add("Level", EconomyManager.currentLevel);
			UnityAnalytics.CustomEvent(nameOfEvent, properties1);	
				break;
			case "RateBtn":
			// Without a connection nothing is recorded, so a later Show can open the popup again.
			if (API.IsInternetAvailable())
			{
				PlayerLocalData.IsAppRated = true;
				Application.OpenURL("market://details?id=com.example.slotgame");
				
				string nameOfEvent2 = Constants.CustomEvents.RateBtnPressed.ToString();
				Dictionary<string, object> properties2 = new Dictionary<string, object>();
				properties2.Add("Level", EconomyManager.currentLevel);
				UnityAnalytics.CustomEvent(nameOfEvent2, properties2);
			}
				break;
			case "RemindBtn":
				// Remind stores 4 under the "RateApp" preference and logs the choice. It then
				// stops the tracker and quits the application.
				PlayerPrefs.SetInt("RateApp", 4);				
				GeneralPopUp.instance.SetActive(false);

				string nameOfEvent3 = Constants.CustomEvents.LaterBtnPressed.ToString();
                Dictionary<string, object> properties3 = new Dictionary<string, object>();
			    properties3.Add("Level", EconomyManager.currentLevel);
			    UnityAnalytics.CustomEvent(nameOfEvent3, properties3);
				
				GoogleAnalytics.gaInstance.StopGATracker();
				Application.Quit();
				break;
		}
	}

}
