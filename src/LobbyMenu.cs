/*
 * Drives the lobby screen. It shows the coin total, level, XP bar and server-fed jackpot labels,
 * runs a countdown to the next hourly bonus and pays that bonus out. Awake subscribes to economy
 * and server events, and OnDestroy unsubscribes the same handlers. Start seeds the first-launch
 * bonus deadline and the daily wheel from PlayerPrefs. The bonus deadline lives in the PlayerPrefs
 * string "TargetTime": CalculateBonus turns it into a per-second ShowingBonusTime tick until
 * TimerComplete shows the collect button. CollectBonus, the optional ad doubling and
 * ShowBonusAmount then pay out, store a new deadline and start the cycle again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.SlotGame.Server;

public class LobbyMenu : MonoBehaviour
{
	public UILabel TotalWinnedCoinsLabel, LevelNoLabel, MiniJackpotLabel, MajorJackpotLabel, HourlyBonusAmount;
	public UISprite StarProgressBar, CollectBonusProgressBar;

	/// <summary>
	/// Whole days since the stored "Today" value; stays 0 when nothing is stored.
	/// </summary>
	private int DayDifference;

	/// <summary>
	/// IntervalSeconds is the countdown length fixed by CalculateBonus, and IncrementSeconds counts
	/// the ticks since then; the time shown is their difference.
	/// </summary>
	private int IncrementSeconds, IntervalSeconds;

	public GameObject WheelOfFortune, CollectBonusPFX, CollectBonusTextLabel, BonusDoublePopUp;

	private float FillAmount;
	public UILabel Timer;
	public UILabel AmtLbl;
	public GameObject CollectButton;
	private DateTime InitialTime, TargetTime;
	private UILabelNumberTween UILabelNumberTweenRef;
	/// <summary>
	/// Bonus waiting to be paid: CollectBonus sets it, AfterShowingAdd doubles it and
	/// ShowBonusAmount credits it.
	/// </summary>
	private double AddedCoins = 0;


	private string DirectRequestTitle = "Slots Vegas";
	private string DirectRequestMessage = "Join me to the best slot game ever 'Slots Vegas'";
	private string DirectRequestTo = string.Empty;
	
	void Awake()
	{
		CoroutineStarter.StartSleep();

		// Puts a status text on the jackpot labels at once, before any server jackpot update
		// arrives.
		AdjustJackpotView();

		UILabelNumberTweenRef = TotalWinnedCoinsLabel.transform.GetComponent<UILabelNumberTween>();
		// These are static events. OnDestroy removes each handler so the events do not keep
		// calling into a destroyed lobby.
		EventManager.TotalCoinsEvent += TotalCoins;
		Game.SlotGame.Server.ServerEvents.MINOR_JACKPOT_UPDATE += ServerEvents_MINOR_JACKPOT_UPDATE;
		Game.SlotGame.Server.ServerEvents.MAJOR_JACKPOT_UPDATE += ServerEvents_MAJOR_JACKPOT_UPDATE;
		Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
		Game.SlotGame.Server.ServerEvents.CONNECTION_JOINED += ServerEvents_CONNECTION_JOINED;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		GoogleAnalytics.gaInstance.TrackEvent("Lobby", "LobbyScreenStarted");
	}

	void OnEnable()
	{
		EventManager.HideLoadingScreen();
	}
	
	IEnumerator GoOnSleep()
	{
		yield return new WaitForSeconds(5);
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	
	/// <summary>
	/// Picks a status text for both jackpot labels. No network comes first. When logged in it shows
	/// " 0" placeholders, and the jackpot events replace them. Otherwise it shows "Connection
	/// Issue", or "Offline mode" when AndroidUtility.updateRequired is set.
	/// </summary>
	void AdjustJackpotView()
	{
		if (!API.IsInternetAvailable(false))
		{
			MiniJackpotLabel.text = "No Internet";
			MajorJackpotLabel.text = "No Internet";
		}
		else if (API.state == OnlineState.LOGGED_IN)
		{
			MiniJackpotLabel.text = " 0";
			MajorJackpotLabel.text = " 0";
		}
		else if (!AndroidUtility.updateRequired)
		{
			MiniJackpotLabel.text = "Connection Issue";
			MajorJackpotLabel.text = "Connection Issue";
		}
		else
		{
			MiniJackpotLabel.text = "Offline mode";
			MajorJackpotLabel.text = "Offline mode";
		}
	}
	
	void ServerEvents_CONNECTION_JOINED()
	{
		AdjustJackpotView();
		// After a reconnect while still logged out, asks the gate handler for a connector.
		if (API.state == OnlineState.LOGGED_OUT)
		{
			API.Request("gate.gateHandler.getConnector", new object[]{false});
		}
	}
	
	void ServerEvents_CONNECTION_BREAK()
	{
		AdjustJackpotView();
	}
	
	void ServerEvents_MAJOR_JACKPOT_UPDATE(string winAmount)
	{
		MajorJackpotLabel.text = "$" + winAmount;
	}
	
	void ServerEvents_MINOR_JACKPOT_UPDATE(string winAmount)
	{
		MiniJackpotLabel.text = "$" + winAmount;
		
	}
	
	/// <summary>
	/// Handler for EventManager.TotalCoinsEvent. It tweens the label to EconomyManager.totalCoins
	/// over the given steps and delay, then refreshes the level label and XP bar from
	/// EconomyManager.
	/// </summary>
	void TotalCoins(double coins, float delay = 0, long steps = 50)
	{
		UILabelNumberTweenRef.StartTweening(EconomyManager.totalCoins, steps, delay);
		LevelNoLabel.text = EconomyManager.currentLevel.ToString();
		ProgressBar(EconomyManager.totalXp, EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 1]);
	}
	
	static bool isPlayed = false;
	void Start()
	{
		MachineLoading.Activate(false);
		Audiomanager.Audio.PlayMusic(Music.LobbyMusic);
		CollectButton.SetActive(false);
		this.Timer.gameObject.SetActive(true);
		CollectBonusTextLabel.SetActive(true);
		// An empty "TargetTime" means no countdown was ever stored, so the first bonus is due
		// hourlyBonusGap hours from now.
		if (PlayerPrefs.GetString("TargetTime") == string.Empty)
		{
			TimeSpan timespan = new TimeSpan(EconomyManager.hourlyBonusGap, 0, 0);
			PlayerPrefs.SetString("TargetTime", (DateTime.Now.Add(timespan)).ToString());
			// local notification for bonus gift
			LocalNotification.SendNotification(1, EconomyManager.hourlyBonusGap * 60 * 60, "Slot Machines: Casino Frenzy", "Get your HOURLY BONUS!", new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "");
		}
		CalculateBonus();
		LevelNoLabel.text = EconomyManager.currentLevel.ToString();
		TotalWinnedCoinsLabel.text = EconomyManager.totalCoins.ToString();
		// The cast truncates. 30 hours since "Today" gives 1.25 days, so DayDifference is 1 and
		// the wheel opens; 20 hours gives 0 and the wheel stays closed.
		if (PlayerPrefs.GetString("Today") != string.Empty)
		{
			DateTime oldDate = Convert.ToDateTime(PlayerPrefs.GetString("Today"));
			DayDifference = (int)(DateTime.Now.Subtract(oldDate).TotalDays);
		}
		if (DayDifference != 0 || PlayerPrefs.GetString("Today") == string.Empty)
		{
			WheelOfFortune.SetActive(true);
			// Restamping "Today" makes the next wheel wait at least another full day.
			PlayerPrefs.SetString("Today", DateTime.Now.ToString());
		}
		ProgressBar(EconomyManager.totalXp, EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 1]);
		
		if (API.state == OnlineState.LOGGED_IN && PlayerLocalData.LoginTypeProp == LoginType.FB &&
		    Game.SlotGame.Server.ProfileManager.MyProfile != null && Game.SlotGame.Server.ProfileManager.MyProfile.FirstFBSync)
		{
			// The flag is cleared before the dialog is built, so the Facebook gift dialog appears
			// once per profile sync.
			Game.SlotGame.Server.ProfileManager.MyProfile.FirstFBSync = false;

			GameObject FbGiftDialog_go = Instantiate(Resources.Load("FbGiftDialog", typeof(GameObject))) as GameObject;
			// The dialog is parented under the first grandchild of the persistent
			// "DontDestroyOnLoad(Clone)" object, with zero offset and unit scale.
			FbGiftDialog_go.transform.parent = GameObject.Find("DontDestroyOnLoad(Clone)").transform.GetChild(0).GetChild(0);
			FbGiftDialog_go.transform.localPosition = new Vector3(0f, 0f, 0f);
			FbGiftDialog_go.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		ServerEvents.TriggerMajorJackpotWinner(null);
		ServerEvents.TriggerTournamentOver(null);
	}

	public void ActiveCollectibleDialogBox()
	{
		CollectibleDialogBox.Activate();
	}


	public void IAPScreen()
	{
		PurchaseDialogBox.ActiveDialogBox(true);
	}

	public void RewardScreen()
	{
		LoyaltyRewardsLevelRecord.ActiveDialogBox();
	}


	/// <summary>
	/// Fills the star bar with progress inside the current level. Level 1 uses raw XP against the
	/// first threshold; higher levels subtract the previous level's threshold from both values.
	/// Example: with thresholds 100 and 250, level 2 at 175 XP gives (175-100)/(250-100) = 0.5.
	/// </summary>
	void ProgressBar(double ComingStarsValue, double TotalStarsValue)
	{
		double currentXp = 0;
		double totalxp = 0;

		if (EconomyManager.currentLevel == 1)
		{
			currentXp = ComingStarsValue;
			totalxp = TotalStarsValue;
		}
		else
		{
			totalxp = TotalStarsValue - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 2];
			currentXp = ComingStarsValue - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 2];
		}

		StarProgressBar.fillAmount = (float)(currentXp / totalxp);
	}

	/// <summary>
	/// Reloads the deadline from PlayerPrefs so that time spent paused or closed counts. A past
	/// deadline ends the countdown at once. Otherwise the whole seconds left are fixed, and
	/// ShowingBonusTime runs immediately and then every second.
	/// </summary>
	void CalculateBonus()
	{
		IncrementSeconds = 0;

		TargetTime = Convert.ToDateTime(PlayerPrefs.GetString("TargetTime"));
		InitialTime = DateTime.Now;

		if (InitialTime >= TargetTime)
		{
			TimerComplete();
		}
		else
		{
			IntervalSeconds = (int)((TargetTime - InitialTime).TotalSeconds);
			// Cancelling first keeps only one tick running when this is called again on resume or
			// after a payout.
			CancelInvoke("ShowingBonusTime");
			InvokeRepeating("ShowingBonusTime", 0, 1);
		}
	}

	/// <summary>
	/// On resume, remaining time is recomputed from the clock, because the repeating tick only
	/// counts its own calls.
	/// </summary>
	void OnApplicationPause(bool status)
	{
		if (status == false)
		{
			CalculateBonus();
		}
	}

	void ShowingBonusTime()
	{
		// Remaining time is IntervalSeconds minus IncrementSeconds. With IntervalSeconds 3 the
		// ticks show 00:00:03, 00:00:02, 00:00:01 and 00:00:00, and the last tick completes the
		// timer.
		TimeSpan newTimeSpan = TimeSpan.FromSeconds(IntervalSeconds - IncrementSeconds);
		string Times = String.Format("{0:D2}:{1:D2}:{2:D2}", newTimeSpan.Hours, newTimeSpan.Minutes, newTimeSpan.Seconds);
		IncrementSeconds++;
		Timer.text = Times;
		// The bar fills against a fixed 7200-second span: 3600 seconds left gives 0.5, and 0 left
		// gives 1.
		FillAmount = 1 - (float)newTimeSpan.TotalSeconds / 7200;
		CollectBonusProgressBar.fillAmount = FillAmount;
		if (newTimeSpan.TotalSeconds == 0)
		{
			TimerComplete();
		}

	}

	/// <summary>
	/// Swaps the countdown for the collect button, sets a full bar and stops the tick.
	/// </summary>
	void TimerComplete()
	{
		CollectButton.SetActive(true);
		this.Timer.gameObject.SetActive(false);
		CollectBonusTextLabel.SetActive(false);
		CollectBonusProgressBar.fillAmount = 1f;
		CancelInvoke("ShowingBonusTime");
	}

	public void CollectGifts()
	{
		CollectGiftsDialogBox.Activate();
	}

	public void Send_AskGifts()
	{
		Send_AskGiftDialogBox.Activate();
	}

	public void OnInviteClicked()
	{
		if (API.IsInternetAvailable(true))
		{
			if (API.state == OnlineState.LOGGED_IN && PlayerLocalData.LoginTypeProp == LoginType.FB)
			{
				FB.AppRequest(
					
					message: DirectRequestMessage
					, to: DirectRequestTo.Split(',')
					, filters: null
					, excludeIds: null
					, maxRecipients: null
					, data: ""
					, title: DirectRequestTitle
					, callback: Callback
				);
			}
			else
			{
				FBLoginRequiredPopUp.Activate();
			}
		}
		
		GoogleAnalytics.gaInstance.TrackEvent("InviteButton", "Clicked from LobbyMenu");
	}

	void Callback(FBResult result)
	{
		UnityEngine.Debug.Log("result" + result.Text);
	}

	/// <summary>
	/// Opens the bonus popup. The base payout is twice the level's default bet, so a 500 bet gives
	/// 1000.
	/// </summary>
	public void CollectBonus()
	{
		BonusDoublePopUp.SetActive(true);
		foreach (UITweener item in BonusDoublePopUp.transform.GetComponentsInChildren<UITweener>())
		{
			item.PlayForward();
		}

		AddedCoins = EconomyManager.data.defaultBet[EconomyManager.currentLevel - 1] * 2;

		HourlyBonusAmount.text = AddedCoins.ToString();
		GoogleAnalytics.gaInstance.TrackEvent("Collect Bonus", "CollectBonusClicked");
	}

	public void WatchAdd()
	{
		VideoAdHandler.instance.ShowAdvertisement (AfterShowingAdd);	
	}

	/// <summary>
	/// A finished ad doubles the payout again, so 1000 becomes 2000, before it is credited.
	/// </summary>
	void AfterShowingAdd()
	{
		UnityEngine.Debug.Log ("AfterShowingAdd");
		AddedCoins = 2 * AddedCoins;
		ShowBonusAmount();
	}

	/// <summary>
	/// Credits AddedCoins, saves, reschedules the notification and restarts the countdown. The new
	/// "TargetTime", hourlyBonusGap hours ahead, must be written before CalculateBonus reads it
	/// back.
	/// </summary>
	public void ShowBonusAmount()
	{
		foreach (UITweener item in BonusDoublePopUp.transform.GetComponentsInChildren<UITweener>())
		{
			item.PlayReverse();
		}

		EconomyManager.totalCoins += AddedCoins;
		// restart with new notification for bonus gift
		// Uses the same id (1) as the first-launch notification.
		LocalNotification.SendNotification(1, EconomyManager.hourlyBonusGap * 60 * 60, "Slot Machines: Casino Frenzy", "Get your HOURLY BONUS!", new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "");
		AmtLbl.transform.parent.gameObject.SetActive(true);
		EconomyManager.SaveDataToFile(true);
		EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 1.2f, 50);
		CollectBonusPFX.SetActive(true);
		Audiomanager.Audio.PlaySfx(SFX.NewCollectBonus1);
		// DeactivePFX hides the effect and the amount label after 3 seconds.
		Invoke("DeactivePFX", 3.0f);
		CollectButton.SetActive(false);
		this.Timer.gameObject.SetActive(true);
		CollectBonusTextLabel.SetActive(true);
		TimeSpan timespan = new TimeSpan(EconomyManager.hourlyBonusGap, 0, 0);
		FillAmount = 0;
		CollectBonusProgressBar.fillAmount = FillAmount;
		PlayerPrefs.SetString("TargetTime", (DateTime.Now.Add(timespan)).ToString());
		CalculateBonus();
	}

	void DeactivePFX()
	{
		CollectBonusPFX.SetActive(false);
		AmtLbl.transform.parent.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		EventManager.TotalCoinsEvent -= TotalCoins;
		Game.SlotGame.Server.ServerEvents.MINOR_JACKPOT_UPDATE -= ServerEvents_MINOR_JACKPOT_UPDATE;
		Game.SlotGame.Server.ServerEvents.MAJOR_JACKPOT_UPDATE -= ServerEvents_MAJOR_JACKPOT_UPDATE;
		Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
		Game.SlotGame.Server.ServerEvents.CONNECTION_JOINED -= ServerEvents_CONNECTION_JOINED;
		
	}
}
