/*
 * Out-of-coins prompt. Activate sets the title, runs the purchase dialog's loyalty reward
 * calculation, then shows entry 3 of its givenDefaultValues formatted by
 * StringHelper.GetKMBString. Closing plays the fade and scale tweens in reverse, and 1.5 seconds
 * later runs the callback and hides the prompt.
 */
using UnityEngine;


public class OutOfCoinsDialogbox : MonoBehaviour 
{
	private static OutOfCoinsDialogbox instance;

	public UILabel titleLabel;
	public UILabel coinsLabel;
	public GameObject Transparent;
	public GameObject OutOfCoinContents;
	
	// Use this for initialization
	
	 System.Action callBack = null;
	
	void Start () 
	{
		instance = this;
		instance.gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		// instance is still null on the first enable, which happens before Start, so no tween
		// plays then.
		if (instance != null)
		{
			Transparent.GetComponent<TweenAlpha>().PlayForward();
			OutOfCoinContents.GetComponent<TweenScale>().PlayForward();
		}
	}

	public static void Activate(string text, System.Action callBack = null)
	{
		instance.titleLabel.text = text;
		PurchaseDialogBox.PurchaseDialogBox_go.IAPLoyaltyRewardCalculator();
		
		instance.coinsLabel.text = StringHelper.GetKMBString(PurchaseDialogBox.PurchaseDialogBox_go.givenDefaultValues [3]);
		
		instance.gameObject.SetActive (true);
		instance.callBack = callBack;
	}
	
	public void DeactiveOutOfCoinsDialogbox()
	{
		Invoke("DelayForDeactiveDialogBox",1.5f);
		Transparent.GetComponent<TweenAlpha>().PlayReverse();
		OutOfCoinContents.GetComponent<TweenScale>().PlayReverse();
		
	}

	void DelayForDeactiveDialogBox()
	{
		if (callBack != null)
		{
			callBack();
		}
		instance.gameObject.SetActive (false);
	}
	
	public void ActiveInAppPurchase()
	{
		// Buys the buy88000 product through GoogleIAB and marks the purchase dialog as open.
		GoogleIAB.purchaseProduct(Constants.IAPKeys.buy88000.ToString());
		PurchaseDialogBox.purchaseOpen = true;
	}

	public void ShowAdd()
	{

	}

	void OnDestroy()
	{
		instance = null;
	}
}
