/*
 * Shows a celebration dialog for a collectible win. Static Activate reaches the instance stored in
 * Start, keeps the callback, resets the click guard and chooses a banner sprite from
 * SlotMachineBase.winCelebration. Deactive runs once per showing: it reverses the tweens, adds the
 * amount as XP, checks for a level clear and saves. DelayForDeactive then runs the callback after
 * 1.5 s and hides the dialog 2.5 s later.
 */
using UnityEngine;
using System.Collections;
using System;
using Model.Machine;

public class WinCelebrationDialogBox : MonoBehaviour {
	
	private static GameObject WinCelebrationDialogBox_go;
	public UISprite WinCelebrationSprite;
	public UILabel WinAmount;
	private float winAmount;

	public GameObject CoinsCollectPfx;
	/// <summary>
	/// Static and cleared after it is invoked, so each Activate's callback runs at most once.
	/// </summary>
	private static Action callBack;

	private bool isClicked;

	public GameObject Transparent;
	public GameObject CollectibleWinContents;

	void Start () {
		WinCelebrationDialogBox_go = gameObject;
		gameObject.SetActive(false);
	}
	
	public static void Activate(Action a,float WinAmount) {
		callBack  = a;
		WinCelebrationDialogBox temp_Instance = WinCelebrationDialogBox_go.GetComponent<WinCelebrationDialogBox>(); 
		temp_Instance.isClicked = false;
		temp_Instance.winAmount = WinAmount;
		WinCelebrationDialogBox_go.SetActive(true);
		// The banner starts hidden; only the five listed celebration types show it. Any other type
		// leaves it hidden, and the analytics event reports whatever sprite name is set.
		temp_Instance.WinCelebrationSprite.gameObject.SetActive(false);
		temp_Instance.ShowCelebrationDialog(WinAmount);
	}
	
	void ShowCelebrationDialog(float winamount) {
		
		Transparent.GetComponent<TweenAlpha> ().PlayForward ();
		CollectibleWinContents.GetComponent<TweenScale> ().PlayForward ();
		
		WinAmount.text = winamount.ToString();
		
		if(SlotMachineBase.winCelebration == WinCelebration.UltimateWin) {
			WinCelebrationSprite.gameObject.SetActive(true);
			WinCelebrationSprite.spriteName = "Super_Win";
		}
		else if(SlotMachineBase.winCelebration == WinCelebration.MegaWin) {
			WinCelebrationSprite.gameObject.SetActive(true);
			WinCelebrationSprite.spriteName = "Mega_Win";
		}
		else if(SlotMachineBase.winCelebration == WinCelebration.BigWin) {
			WinCelebrationSprite.gameObject.SetActive(true);
			WinCelebrationSprite.spriteName = "Big_Win";
		}
		else if(SlotMachineBase.winCelebration == WinCelebration.FiveOfaKind) {
			WinCelebrationSprite.gameObject.SetActive(true);
			WinCelebrationSprite.spriteName = "5OfaKind";
		}
		else if(SlotMachineBase.winCelebration == WinCelebration.FourOfaKind) {
			WinCelebrationSprite.gameObject.SetActive(true);
			WinCelebrationSprite.spriteName = "4ofaKind";
		}
		
		GoogleAnalytics.gaInstance.TrackEvent ("CollectiblesWin", WinCelebrationSprite.spriteName);
	}
	
	public void Deactive() {

		if (!isClicked) {
			isClicked = true;
			Transparent.GetComponent<TweenAlpha> ().PlayReverse ();
			CollectibleWinContents.GetComponent<TweenScale> ().PlayReverse ();
			// The win amount is granted as XP, then the level check runs before saving.
			EconomyManager.ChangeXp (winAmount);
			LevelHandler.CheckLevelClear ();
			EconomyManager.SaveDataToFile (true);
			CoinsCollectPfx.SetActive (true);
			Audiomanager.Audio.PlaySfx (SFX.XpTravel);
			
			
			StartCoroutine (DelayForDeactive ());
		}

	}

	IEnumerator DelayForDeactive()
	{
		yield return new WaitForSeconds(1.5f);
		if(callBack != null)
		{
			callBack();
			callBack = null;
		}
		
		yield return new WaitForSeconds(2.5f);
		
		gameObject.SetActive(false);

		// isClicked is reset only here, 4 s after the click, so Deactive ignores clicks until the
		// dialog is hidden.
		isClicked = false;

		CoinsCollectPfx.SetActive(false);
		
	}
	
	void OnDestroy()
	{
		WinCelebrationDialogBox_go = null;
	}
}
