/*
 * Shows a free-spin result dialog through static Activate calls, which reach the one instance
 * stored in Start. Start hides the object. Each Activate enables it, which fades it in through
 * OnEnable, then fills the labels and invokes the optional callback at once rather than on close.
 * ReturnToGame fades the dialog out, tells GameController that free spins ended, and deactivates
 * it 1.5 s later.
 */
using UnityEngine;
using System;

public class UpdatedFreeSpinOutroDialogBox : MonoBehaviour {
	/// <summary>
	/// Set in Start and cleared in OnDestroy; Activate needs Start to have run first.
	/// </summary>
	private static GameObject FreeSpinOutroDialogBox_go;
	public UILabel FreeSpinNoLabel;
	public UILabel WinningAmountLabel;
	
	private UITweener UITweenAlpha;
	private static UpdatedFreeSpinOutroDialogBox instance;
	
	void Start () {
		FreeSpinOutroDialogBox_go = gameObject;
		UITweenAlpha = transform.GetComponent<UITweener>();
		instance = FreeSpinOutroDialogBox_go.GetComponent<UpdatedFreeSpinOutroDialogBox>();
		FreeSpinOutroDialogBox_go.SetActive(false);
	}

	void OnEnable()
	{
		// The first enable happens before Start assigns the tweener, so the null check skips the
		// tween then.
		if(UITweenAlpha != null)
		{
			UITweenAlpha.PlayForward();
		}
		if(GetComponent<FadeEffectInSpriteRender> () != null)
			GetComponent<FadeEffectInSpriteRender> ().StartFadeIn (1f);
	}
	
	public static void Activate(float coins, int freeSpinCount,Action callBack=null) {
		FreeSpinOutroDialogBox_go.SetActive(true);
		instance.ShowLabel(coins, freeSpinCount);
		if(callBack != null)
			callBack();
	}

	public static void Activate(float coins, int freeSpinCount, int multiplier, Action callBack=null) {
		FreeSpinOutroDialogBox_go.SetActive(true);
		instance.ShowLabel(coins, freeSpinCount, multiplier);
		if(callBack != null)
			callBack();
	}

	public void ReturnToGame() {
		UITweenAlpha.PlayReverse();
		if(GetComponent<FadeEffectInSpriteRender> () != null)
			GetComponent<FadeEffectInSpriteRender> ().StartFadeOut (1f);
		GameController.ControllerInstance.FreeSpinsReturnToGame();
		// The 1.5 s delay lets the 1 s fade finish before the object is disabled.
		Invoke("DelayInDeactivation", 1.5f);
	}
	
	void DelayInDeactivation() {
		gameObject.SetActive(false);
	}
	
	private void ShowLabel(float coins, int FreespinCount) {
		FreeSpinNoLabel.text = "in "+ FreespinCount.ToString() +" FREE Spins";
		WinningAmountLabel.text = coins.ToString();
	}

	private void ShowLabel(float coins, int FreespinCount, int multiplier) {
		FreeSpinNoLabel.text = "in "+ FreespinCount.ToString() +" FREE Spins";
		// Example: 200 coins with multiplier 3 shows "200 X 3 = 600".
		float totalCoins = coins * multiplier;
		WinningAmountLabel.text = coins + " X " + multiplier + " = " + totalCoins;
	}

	void OnDestroy()
	{
		FreeSpinOutroDialogBox_go = null;
		instance = null;
	}
}
