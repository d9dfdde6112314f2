using Model.Reindeer;
using SimpleJson;
using System;
using UnityEngine;

/// <summary>
/// Used to Control the SettingDialogBox.
/// </summary>
public class SettingDialogBox : CrossHandler
{
    /// <summary>
    /// The name of the off sprite.
    /// </summary>
    const string OFFSprite = "Setting_BTN_Common-Off";

    // The name of the on sprite.
    const string ONSprite = "Setting_BTN_Common-On";

    // The name of the normal sprite.
    const string NOSprite = "Setting_BTN_Common-Normal";

    /// <summary>
    /// The fb login button.
    /// </summary>
    public GameObject FBLoginButton;

    /// <summary>
    /// The fb logout button.
    /// </summary>
    public GameObject FBLogoutButton;

    /// <summary>
    /// The loading icon that indicates the internet connection.
    /// </summary>
    public GameObject LoadingIcon;

    /// <summary>
    /// The customer support arrow.
    /// </summary>
    public GameObject CustomerSupportArrow;

    /// <summary>
    /// The user name label.
    /// </summary>
    public UILabel nameLabel;

    /// <summary>
    /// The player identifier.
    /// </summary>
    public UILabel PlayerId;

    /// <summary>
    /// The lvl label in the account login.
    /// </summary>
    public UILabel lvlLabel;

    /// <summary>
    /// The music off.
    /// </summary>
    public UISprite musicOff;

    /// <summary>
    /// The music on.
    /// </summary>
    public UISprite musicOn;

    /// <summary>
    /// The sfx on.
    /// </summary>
    public UISprite sfxOn;

    /// <summary>
    /// The sfx off.
    /// </summary>
    public UISprite sfxOff;

    /// <summary>
    /// The fast on value.
    /// </summary>
    public UISprite fastOn;

    /// <summary>
    /// The fast off value.
    /// </summary>
    public UISprite fastOff;

    /// <summary>
    /// The toggle value for rotation.
    /// </summary>
    private bool toggle;

    /// <summary>
    /// The Tutorial Show is True.
    /// </summary>
    public static bool ShowTutorial;

    /// <summary>
    /// The transparent background to setting.
    /// </summary>
    public GameObject Transparent;

    /// <summary>
    /// The setting content.
    /// </summary>
    public GameObject SettingContent;
	public GameObject JackpotInfo;
	
    /// <summary>
    /// The setting dialog box go.
    /// </summary>
    static GameObject SettingDialogBox_go;


    // Use this for back case handling
    public override void ReverseAnimation()
    {
        DeactiveSetting();
    }

    // Use this for back case handling
    public override void DelayForDeactive()
    {

    }

	/// <summary>
	/// Execute on the very first frame of the script.
	/// Set the SettingDialogBox deactive.
	/// </summary>
	void Start()
	{
		// Start caches the object in a static so Activate can reach it later; Activate will throw
		// if called before this Start has run.
		SettingDialogBox_go = gameObject;
		// Hidden right after caching, so the dialog only appears through Activate, which makes
		// OnEnable run again.
		SettingDialogBox_go.SetActive (false);
	}

    /// <summary>
    /// Execute when this components get enabled.
    /// Update the dat for Setting.
    /// </summary>
    void OnEnable()
    {
        TweenAlpha alphaTween = Transparent.GetComponent<TweenAlpha>();
        alphaTween.PlayForward();
        TweenScale settingTween = SettingContent.GetComponent<TweenScale>();
        settingTween.PlayForward();
        LoadingIcon.SetActive(false);

        // Subscribed on every enable and removed in OnDisable, so each handler is attached exactly
        // once while the dialog is open.
        Game.SlotGame.Server.ServerEvents.TIMED_OUT += ServerEvents_TIMED_OUT;
        Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;

        AdjustSprites();
        // The player id is shown only with a live connection; otherwise the UI falls back to the
        // logged-out state with "None".
        if (Game.SlotGame.Server.API.state == OnlineState.LOGGED_IN)
        {
			PlayerId.text = Game.SlotGame.Server.ProfileManager.MyProfile.UniqueId;
            if (Game.SlotGame.Server.PlayerLocalData.LoginTypeProp == Game.SlotGame.Server.LoginType.FB)
            {               
                OnFBLoggedIn();
            }
            else
            {
                OnFBLoggedOut();
            }
        }
        else
        {
            OnFBLoggedOut();
            PlayerId.text = "None";
        }
    }
	
	/// <summary>
	/// Activate the Setting with retention.
	/// </summary>
	public static void Activate()
	{
		SettingDialogBox_go.SetActive (true);
	}

    /// <summary>
    /// Adjust the sprite for the On-Off button for setting.
    /// </summary>
    void AdjustSprites()
    {
        // The "On" sprite is shown when the setting is off, so the visible button is the action a
        // tap will perform; each pair always shows exactly one sprite.
        musicOn.gameObject.SetActive(!Game.SlotGame.Server.PlayerLocalData.Music);
        musicOff.gameObject.SetActive(Game.SlotGame.Server.PlayerLocalData.Music);
        sfxOn.gameObject.SetActive(!Game.SlotGame.Server.PlayerLocalData.Sfx);
        sfxOff.gameObject.SetActive(Game.SlotGame.Server.PlayerLocalData.Sfx);
        fastOn.gameObject.SetActive(!Game.SlotGame.Server.PlayerLocalData.FastSpin);
        fastOff.gameObject.SetActive(Game.SlotGame.Server.PlayerLocalData.FastSpin);
    }

    /// <summary>
    /// Callback in case of Connection Break.
    /// Set the UI to Facebook Log-out.
    /// </summary>
    void ServerEvents_CONNECTION_BREAK()
    {
        OnFBLoggedOut();
    }

    /// <summary>
    /// Tims the out and logout the facebook.
    /// </summary>
    /// <param name="obj">Object.</param>
    void ServerEvents_TIMED_OUT(int obj)
    {
        // Only timeout code 4 drops the connection here; other codes leave the dialog as it is.
        if (obj == 4)
        {
            // The connection is dropped before the UI switches to logged out, so the buttons match
            // the connection state.
            Game.SlotGame.Server.API.Disconnect(true);
            OnFBLoggedOut();
        }
    }

    /// <summary>
    /// Set the Sprite to Music On and also save the value.
    /// </summary>
    public void MusicOn()
    {
        Game.SlotGame.Server.PlayerLocalData.Music = true;
        AdjustSprites();
    }

    /// <summary>
    /// Set the Sprite to Music Off and also save the value.
    /// </summary>
    public void MusicOff()
    {
        Game.SlotGame.Server.PlayerLocalData.Music = false;
        AdjustSprites();
    }

    /// <summary>
    /// Fast Mode on and save the value.
    /// Also track the event in Google analytics.
    /// </summary>
    public void FastModeOn()
    {
        Game.SlotGame.Server.PlayerLocalData.FastSpin = true;
        AdjustSprites();
        GoogleAnalytics.gaInstance.TrackEvent("SettingScreen", "FastModeOn");
    }

    /// <summary>
    /// Fast Mode off and save the value.
    /// Also track the event in Google analytics.
    /// </summary>
    public void FastModeOff()
    {
        Game.SlotGame.Server.PlayerLocalData.FastSpin = false;
        AdjustSprites();
        GoogleAnalytics.gaInstance.TrackEvent("SettingScreen", "FastModeOff");
    }

    /// <summary>
    /// Set the Sprite to SFX On and also save the value.
    /// </summary>
    public void SFXOn()
    {
        Game.SlotGame.Server.PlayerLocalData.Sfx = true;
        AdjustSprites();
    }

    /// <summary>
    /// Set the Sprite to SFX Off and also save the value.
    /// </summary>
    public void SFXOff()
    {
        Game.SlotGame.Server.PlayerLocalData.Sfx = false;
        AdjustSprites();
    }

    /// <summary>
    /// Logout from the Facebook.
    /// Also Set the Log Type to Guest.
    /// </summary>
    public void FBLogout()
    {
        // The login type is set to guest before disconnecting, so whatever reconnects next comes
        // up as a guest.
        Game.SlotGame.Server.PlayerLocalData.LoginTypeProp = Game.SlotGame.Server.LoginType.GUEST;
        FB.Logout();
        Game.SlotGame.Server.API.Disconnect(false);
        MachineLoading.Activate(true, false);
        AndroidUtility.instance.CloseAllPopUps(0);
        FBLoginButton.SetActive(true);
        FBLogoutButton.SetActive(false);
    }

    /// <summary>
    /// Login with the Facebook.
    /// </summary>
    public void OnFBLoginBtn()
    {
        // Nothing changes when there is no internet, so the player is not left with both Facebook
        // buttons hidden.
        if (Game.SlotGame.Server.API.IsInternetAvailable(true))
        {
            Game.SlotGame.Server.PlayerLocalData.LoginTypeProp = Game.SlotGame.Server.LoginType.FB;
            Game.SlotGame.Server.API.Disconnect(false);
            MachineLoading.Activate(true, false);
            AndroidUtility.instance.CloseAllPopUps(0);
            FBLoginButton.SetActive(false);
            // Both buttons are hidden while scene 0 reloads, so a second tap cannot start another
            // login.
            FBLogoutButton.SetActive(false);
            // Scene 0 is reloaded, and its login flow picks up the stored FB login type.
            Application.LoadLevelAsync(0);
        }
    }

    /// <summary>
    /// Raises the login response event.
    /// </summary>
    /// <param name="response">Response.</param>
    void LoginResponse(JsonObject response)
    {
        LoadingIcon.SetActive(false);
        if (response != null)
        {
            // A reply of "User is already logged in" or code 500 counts as a failed login; a
            // missing key would throw here.
            if (response["message"].ToString() != "User is already logged in" && response["code"].ToString() != "500")
            {
                OnFBLoggedIn();
            }
            else
            {
                OnFBLoggedOut();
            }
        }
        else
        {
            OnFBLoggedOut();
        }
    }

    /// <summary>
    /// Callback function called when user log-out.
    /// </summary>
    void OnFBLoggedOut()
    {
        FBLoginButton.SetActive(true);
        FBLogoutButton.SetActive(false);
        nameLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback function called when user log-in.
    /// </summary>
    void OnFBLoggedIn()
    {
        FBLogoutButton.SetActive(true);
        FBLoginButton.SetActive(false);
        nameLabel.gameObject.SetActive(true);
        nameLabel.text = Game.SlotGame.Server.ProfileManager.MyProfile.First_name;
		lvlLabel.text = EconomyManager.currentLevel.ToString();
    }

    /// <summary>
    /// Reverse the animation with alpha-tween and scale-tween.
    /// Then, Deactive the game object.
    /// </summary>
    public void DeactiveSetting()
    {
        TweenAlpha alphaTween = Transparent.GetComponent<TweenAlpha>();
        alphaTween.PlayReverse();
        TweenScale settingTween = SettingContent.GetComponent<TweenScale>();
        settingTween.PlayReverse();

        // The object is deactivated only after the scale tween finishes, so the reverse animation
        // can play out first.
        EventDelegate ed = new EventDelegate(delegate
        {
            gameObject.SetActive(false);
        });
        // oneShot removes the delegate after it runs, so later forward plays of the same tween do
        // not hide the dialog.
        ed.oneShot = true;
        EventDelegate.Add(settingTween.onFinished, ed);
    }

    /// <summary>
    /// Play the tutorial sequence.
    /// Set machine to Roman.
    /// </summary>
    public void PlayTutorial()
    {
        DeactiveSetting();
        // The 0.4 s delay lets the close animation run before the machine starts loading.
        Invoke("DelayInPlayTutorial", 0.4f);
    }

    void DelayInPlayTutorial()
    {
        // Setting the "Tutorial" pref to 0 together with ShowTutorial makes the tutorial play on
        // the Roman machine loaded next.
        PlayerPrefs.SetInt("Tutorial", 0);
        ShowTutorial = true;
        MachineLoading.Activate(true, false);
        GameController.SetMachine(MachineType.Roman, -1);
    }

    /// <summary>
    /// Set the active true for the Jackpot Info UI to active true.
    /// </summary>
    public void ShowJAckpotInfo()
    {
        JackpotInfo.SetActive(true);
    }

    /// <summary>
    /// Set the active false for the Jackpot Info UI to active Flase.
    /// </summary>
    public void HideJAckpotInfo()
    {
        JackpotInfo.SetActive(false);
    }

    /// <summary>
    /// Play the tween animation to rotate the arrow.
    /// </summary>
    public void RotateArrow()
    {
        TweenRotation tween = CustomerSupportArrow.GetComponent<TweenRotation>();
        tween.duration = 2f;
        tween.from = new Vector3(0, 0, 0);
        // Each call flips the target between -90 and 0 degrees, while from is always 0, so the
        // arrow alternately points down and returns.
        toggle = !toggle;
        if (toggle)
        {
            tween.to = new Vector3(0, 0, -90);
        }
        else
        {
            tween.to = new Vector3(0, 0, 0);
        }
        tween.PlayForward();
    }

    /// <summary>
    /// Open the TOS weblink.
    /// </summary>
    public void TermsOfServiceLink()
    {
        Application.OpenURL("http://casino.example/terms/");
    }
	
	/// <summary>
	/// Open the Privacy and Policy weblink.
	/// </summary>
	public void PrivacyPolicyLink()
	{
		Application.OpenURL("http://casino.example/privacy-policy/");
	}

	/// <summary>
	/// Open the forums weblink.
	/// </summary>
	public void ForumsLink()
	{
		Application.OpenURL("http://forum.casino.example/forum/games/slots-fortune-aa");
	}

	/// <summary>
	/// Currents have no use/ Not Defined.
	/// </summary>
	public void FAQ()
	{

	}

	/// <summary>
	/// Currents have no use/ Not Defined.
	/// </summary>
	public void ContactUs()
	{

	}

    /// <summary>
    /// Called on disable.
    /// Removes the server event callbacks.
    /// </summary>
    void OnDisable()
    {
        Game.SlotGame.Server.ServerEvents.TIMED_OUT -= ServerEvents_TIMED_OUT;
        Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
    }

}
