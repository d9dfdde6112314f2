/*
 * Runs a rewarded-video offer button with a ten-minute cooldown, stored in PlayerPrefs under
 * "AddTargetTime". The sprite name of AddButtonSprite serves as the state: "Lobby_BTN_Sale" means
 * the offer is available and "FreeCoins-copy" means it is cooling down. After an ad, videocallback
 * stores now plus ten minutes and opens the wheel. CalculateBonus compares the stored target with
 * now and either completes or starts a countdown that ticks each second. It runs again on enable
 * and on resume to rebuild the countdown after time away.
 */
using UnityEngine;

public class VideoAddHandler : MonoBehaviour {
    public GameObject WatchAdPopUp;
    public GameObject WheeOfFortune;
    public UILabel AddTimer;
    /// <summary>
    /// Ticks counted since the countdown started; reset in CalculateBonus.
    /// </summary>
    int IncrementSeconds;
    /// <summary>
    /// Whole seconds left when the countdown started.
    /// </summary>
    int IntervalSeconds;
    public UISprite AddButtonSprite;
    public ShowXpPopUp AddTimerPopUp;

    System.DateTime InitialTime;
    System.DateTime TargetTime;

	public void OnShowVideoAdsOffer()
    {
        // The sprite name decides the branch: available shows the ad offer, otherwise the timer
        // pop-up.
        if(AddButtonSprite.spriteName == "Lobby_BTN_Sale")
        {
        WatchAdPopUp.SetActive(true);
        UITweener[] allObjects = WatchAdPopUp.transform.GetComponentsInChildren<UITweener>();
        foreach(UITweener tweener in allObjects)
        {
            tweener.PlayForward();
        }
        }
        else
        {  
           AddTimerPopUp.Activate();
        }
    }

    public void WatchAd()
    {

        VideoAdHandler.instance.ShowAdvertisement(videocallback);
        HideAdPopUp();
    }

    public void HideAdPopUp()
    {
        UITweener[] allObjects = WatchAdPopUp.transform.GetComponentsInChildren<UITweener>();
        foreach (UITweener tweener in allObjects)
        {
            tweener.PlayReverse();
        }
        Invoke("DelayForDeactive", 0.7f);
    }

    void DelayForDeactive()
    {
        WatchAdPopUp.SetActive(false);
    }
    void videocallback()
    {
        Debug.Log("videocallback");
        AddButtonSprite.spriteName = "FreeCoins-copy";
        // Stored as culture-formatted text and read back with Convert.ToDateTime in
        // CalculateBonus.
        PlayerPrefs.SetString("AddTargetTime", AddTimerValue());
        WheeOfFortune.SetActive(true);
        CalculateBonus();

    }
    void OnEnable()
    {
        // On first run the offer is available at once and the current time is written as the
        // target, so later checks have a value to parse.
        if (PlayerPrefs.GetString("AddTargetTime", string.Empty) == string.Empty)
        {
            AddButtonSprite.spriteName = "Lobby_BTN_Sale";
            PlayerPrefs.SetString("AddTargetTime", System.DateTime.Now.ToString());
        }
        else
            CalculateBonus();
    }
    void OnApplicationPause(bool status)
    {
        if (!status)
        {
            CalculateBonus();
        }
    }
    void CalculateBonus()
    {
        IncrementSeconds = 0;
        TargetTime = System.Convert.ToDateTime(PlayerPrefs.GetString("AddTargetTime", AddTimerValue()));
        InitialTime = System.DateTime.Now;
        if (InitialTime >= TargetTime)
        {
            TimerComplete();
        }

        else
        {
            // Truncated to whole seconds; example: 269.6 s left becomes 269.
            IntervalSeconds = ((int)(TargetTime - InitialTime).TotalSeconds);
            AddButtonSprite.spriteName = "FreeCoins-copy";
            // Cancelling first keeps repeated calls from running two countdowns.
            CancelInvoke("ShowingBonusTime");
            InvokeRepeating("ShowingBonusTime", 0, 1);
        }
    }
    void ShowingBonusTime()
    {
        // Example: with 269 s, the first tick shows "00:04:29", and the 270th tick shows 00:00:00
        // and completes.
        System.TimeSpan dispTime = System.TimeSpan.FromSeconds(IntervalSeconds - IncrementSeconds);
        string FormattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", dispTime.Hours, dispTime.Minutes, dispTime.Seconds);
        IncrementSeconds = IncrementSeconds + 1;

        AddTimer.text = FormattedTime;
        if (dispTime.TotalSeconds == 0)
            TimerComplete();
    }
    void TimerComplete()
    {
       AddButtonSprite.spriteName = "Lobby_BTN_Sale";
       AddTimerPopUp.Deactivate();

        CancelInvoke("ShowingBonusTime");
    }
    string AddTimerValue()
    {
        // Cooldown length used by videocallback and as the default when no target is stored.
        System.TimeSpan time = new System.TimeSpan(0, 10, 0);
        return System.DateTime.Now.Add(time).ToString();
    }
}
