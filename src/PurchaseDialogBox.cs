using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;
using System.Globalization;
using Game.SlotGame.Server;
using UnityEngine.Cloud.Analytics;

public class PurchaseDialogBox : CrossHandler {

	public static PurchaseDialogBox PurchaseDialogBox_go;
	public UILabel[] actualCoinsLabel;
	public UILabel[] givenCoinsLabel;
	[HideInInspector]
	public int[] actualDefaultValues = new int[6] {7500,16000,34000,68000,185000,410000};
	[HideInInspector]
	public int[] givenDefaultValues = new int[6] {7500,20000,42000,88000,250000,550000};
	public UILabel[] ConcessionLabels;
	
	public GameObject IAPContents;
	public GameObject Transparent;
	public static bool purchaseOpen = false;
    bool ShowDialogFlag = true;

	void OnEnable()
	{
		IAPLoyaltyRewardCalculator();
	}

#if UNITY_ANDROID
	void Awake()
	{
		// Set your public key from the Google Developer Portal
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");

		// listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
#endif

	// Use this for initialization
	void Start()
	{
		PurchaseDialogBox_go = this;
		gameObject.SetActive (false);

#if UNITY_ANDROID
		string[] keysArray = new string[Enum.GetValues(typeof(Constants.IAPKeys)).Length];
		int q = 0;
		foreach (Constants.IAPKeys eachKey in Enum.GetValues(typeof(Constants.IAPKeys)))
		{
			keysArray[q] = eachKey.ToString();
			q++;
		}
		GoogleIAB.queryInventory(keysArray);
#endif
	}

#if UNITY_ANDROID
	void billingSupportedEvent()
	{
		NGUIDebug.Log( "billingSupportedEvent" );
	}

	void billingNotSupportedEvent( string error )
	{
		NGUIDebug.Log("billingNotSupportedEvent: " + error);
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> purchaseItems )
	{
		NGUIDebug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total purchaseItems: {1}", purchases.Count, purchaseItems.Count));
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( purchaseItems );
	}

	void queryInventoryFailedEvent( string error )
	{
		NGUIDebug.Log(new object[]
		              {
			"queryInventoryFailedEvent: " + error
		});
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		NGUIDebug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	void purchaseFailedEvent(string error, int response)
	{
		NGUIDebug.Log("purchaseFailedEvent: " + error + ", response: " + response);
				
		MachineLoading.Activate(false);
		purchaseOpen = false;
        if (ShowDialogFlag)
        {
            AndroidUtility.ShowAlertDialogBox("Please Try Again", "Purchase Failed", "OK");
            ShowDialogFlag = false;
            Invoke("DisableDialogFlag", 0.2f);
        }
	}

    void DisableDialogFlag()
    {
        ShowDialogFlag = true;
    }

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		NGUIDebug.Log( "consumePurchaseSucceededEvent: " );
		MachineLoading.Activate(false);
		purchaseOpen = false;
	}

	void consumePurchaseFailedEvent( string error )
	{
		NGUIDebug.Log( "consumePurchaseFailedEvent: " + error );
		MachineLoading.Activate(false);
		purchaseOpen = false;
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		purchaseOpen = false;
		GoogleIAB.consumeProduct( purchase.productId );
		OnSuccessfulPurchase(purchase.productId);
	}
#endif
	
	void OnDestroy()
	{
		PurchaseDialogBox_go = null;
#if UNITY_ANDROID
		// Remove all event handlers on destroy
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
#endif
	}
	
	void OnSuccessfulPurchase(string tempKey)
	{	
		int key = 0;
        if (tempKey == "android.test.purchased")
        {
            key = 5;
            EconomyManager.totalCoins += givenDefaultValues[0];
            EconomyManager.saveData.TotalIAPmade += key;

            EconomyManager.SaveDataToFile();
            GamePlayTopUi.UpdateLabel(EconomyManager.totalCoins);

			GetComponent<LoyaltyRewardsLevelRecord>().LoyaltyReward();
                      
            EventManager.ChangeTotalCoins(EconomyManager.totalCoins,0f);
        }
        else if (PlayerLocalData.LoginTypeProp == LoginType.GUEST || Game.SlotGame.Server.API.IsInternetAvailable() && Game.SlotGame.Server.API.state == OnlineState.LOGGED_IN)
        {
            PlayerLocalData.IsBankrupt = false;
            Constants.IAPKeys tempKTey = (Constants.IAPKeys)(Enum.Parse(typeof(Constants.IAPKeys), tempKey));
            switch (tempKTey)
            {
                case Constants.IAPKeys.buy7500:
                    key = 5;
                    EconomyManager.totalCoins += givenDefaultValues[0];
                    break;
                case Constants.IAPKeys.buy20000:
                    key = 10;
                    EconomyManager.totalCoins += givenDefaultValues[1];
                    break;
                case Constants.IAPKeys.buy42000:
                    key = 25;
                    EconomyManager.totalCoins += givenDefaultValues[2];
                    break;
                case Constants.IAPKeys.buy88000:
                    key = 50;
                    EconomyManager.totalCoins += givenDefaultValues[3];
                    break;
                case Constants.IAPKeys.buy270000:
                    key = 100;
                    EconomyManager.totalCoins += givenDefaultValues[4];
                    break;
                case Constants.IAPKeys.buy550000:
                    key = 200;
                    EconomyManager.totalCoins += givenDefaultValues[5];
                    break;
            }
            EconomyManager.saveData.TotalIAPmade += key;

			if (Game.SlotGame.Server.API.state == OnlineState.LOGGED_IN)
			{
				string[] atr = new string[] {"total_iap_made"};
				string[] attrVal = new string[] {EconomyManager.saveData.TotalIAPmade.ToString()};
				HttpAPI.UpdateProfile(atr, attrVal);
			}

            EconomyManager.SaveDataToFile();
            if (GamePlayTopUi.instance != null) GamePlayTopUi.UpdateLabel(EconomyManager.totalCoins);

            EventManager.ChangeTotalCoins(EconomyManager.totalCoins,0f);
            
            //---------- Analytics For Transaction
            UnityAnalytics.Transaction(tempKey.ToString(), key, "USD");
            
            //---------- Analytics For IAP
            string nameOfEvent = Constants.CustomEvents.IAPMade.ToString();
            Dictionary<string, object> properties1 = new Dictionary<string, object>();
            properties1.Add("Level", EconomyManager.currentLevel);
            properties1.Add("Buy amount", key);
            UnityAnalytics.CustomEvent(nameOfEvent, properties1);
            //------------------------------------------------
        }
        else
        {
            PlayerLocalData.LastPurchase = key;
        }    
	}

	public void PurchaseButtonCheck(GameObject go)
	{
		purchaseOpen = true;

		switch (go.name)
		{
			case "Item1" :  purchase(Constants.IAPKeys.buy7500.ToString());
							break;
			case "Item2": 	purchase(Constants.IAPKeys.buy20000.ToString());
							break;
			case "Item3": 	purchase(Constants.IAPKeys.buy42000.ToString());
							break;
			case "Item4": 	purchase(Constants.IAPKeys.buy88000.ToString());
							break;
			case "Item5": 	purchase(Constants.IAPKeys.buy270000.ToString());
							break;
			case "Item6": 	purchase(Constants.IAPKeys.buy550000.ToString());							
							break;
		}
		GoogleAnalytics.gaInstance.TrackEvent("Buy Button","Buybuttonclicked");
	}
	
	public void purchase(string key)
	{
		Debug.Log (key.ToString ());
		#if UNITY_ANDROID
			GoogleIAB.purchaseProduct(key.ToString());
		#endif
	}

	public void IAPLoyaltyRewardCalculator()
	{
		float multiplier = 1f;
		switch (EconomyManager.LoyaltyLevel)
		{
		case 1:
			multiplier = 1f;
			break;
		case 2:
			multiplier = 1.5f;
			break;
		case 3:
			multiplier = 2f;
			break;
		case 4:
			multiplier = 4f;
			break;
		case 5:
			multiplier = 7f;
			break;
		case 6:
			multiplier = 10f;
			break;
		case 7:
			multiplier = 15f;
			break;
		case 8:
			multiplier = 15f;
			break;
		default:
			multiplier = 1f;
			break;
		}

		for (int i = 0; i < Constants.actualDefaultValues.Length; i++)
		{
			actualDefaultValues[i] = (int) ( Constants.actualDefaultValues[i] * multiplier );
			givenDefaultValues[i] = (int)( Constants.givenDefaultValues[i] * multiplier);
			if (DealsCalculator.isWeekend(System.DateTime.Now))
			{
				ConcessionLabels[i].text = Constants.weekendDealConcession[i].ToString() + "%\nOFF";
			}
			else
			{
				ConcessionLabels[i].text = Constants.weekDaysDealConcession[i].ToString() + "%\nOFF";
			}
			actualCoinsLabel[i].text = actualDefaultValues[i].ToString();
			givenCoinsLabel[i].text = givenDefaultValues[i].ToString();
		}
	}
	
	bool IsWeekendDealActivated() {
		// Weekend IAPs are only valid from sat 00:00 to 23:59 sun
		DayOfWeek dayOfWeek = DateTime.Today.DayOfWeek;

		bool weekendFlag =  dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday;
		if (!weekendFlag) {
			PlayerLocalData.IsWeekendDealPurchased = false;			
		}
		
		return weekendFlag && !PlayerLocalData.IsWeekendDealPurchased;
	}

	bool IsFirstDealActivated() {
		TimeSpan expireTime = PlayerLocalData.FirstDealTime.Subtract(DateTime.Now);  
		if (expireTime.TotalSeconds <= 0) {
			PlayerLocalData.IsFirstDealPurchased = true;
		}

		return EconomyManager.saveData.TotalIAPmade == 0 && !PlayerLocalData.IsFirstDealPurchased;
	}
	
	public static void ActiveDialogBox(bool first = true) {

		PurchaseDialogBox_go.gameObject.SetActive(true);
		PurchaseDialogBox script = PurchaseDialogBox_go.GetComponent<PurchaseDialogBox>();
		script.IAPContents.GetComponent<TweenScale>().PlayForward();
		script.Transparent.GetComponent<TweenAlpha>().PlayForward();
	}

	override public void ReverseAnimation()
	{
		IAPContents.GetComponent<TweenScale>().PlayReverse();
		Transparent.GetComponent<TweenAlpha>().PlayReverse();
		Invoke("DelayForDeactive", 0.7f);
	}

	override public void DelayForDeactive()
	{
		gameObject.SetActive(false);
	}

	public string GetFormattedNumber(long v) {
		var usCulture = new CultureInfo("en-US");
		string s = string.Format(usCulture, "{0:N}", v);
		List<char> s1 = new List<char>(s.ToCharArray());
		s1.RemoveAt(s1.Count - 1);
		s1.RemoveAt(s1.Count - 1);
		s1.RemoveAt(s1.Count - 1);
		return new string(s1.ToArray());
	}

}
