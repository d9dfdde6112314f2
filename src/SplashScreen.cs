using UnityEngine;
using Model.Reindeer;
using SimpleJson;

/// <summary>
/// Control the SplashScreen.
/// </summary>
public class SplashScreen : MonoBehaviour
{
	/// <summary>
	/// Load Level status.
	/// </summary>
	public UISlider slider;
	
	/// <summary>
	/// The FB loginButton.
	/// </summary>
	public GameObject loginButton;
	
	/// <summary>
	/// The later/Guest loginButton.
	/// </summary>
	public GameObject laterButton;
	
	/// <summary>
	/// The signingin UI.
	/// </summary>
	public GameObject SigningIn;
	
	/// <summary>
	/// The Load Level.
	/// </summary>
	private AsyncOperation async = null;

	/// <summary>
	/// Selected for Login Process.
	/// </summary>
	bool isSelected = false;
	
	/// <summary>
	/// The selected login Type.
	/// </summary>
	int selectedButton;
	
	/// <summary>
	/// The maintenance timer.
	/// </summary>
	float maintenanceTime;
	
	/// <summary>
	/// The maintenance timer flag.
	/// </summary>
	bool maintenanceTimeStarted = false;
	
    /// <summary>
    /// Execute when the script loads.
    /// Checks for the First time.
    /// Set the ServerEvents to connection break and timed-out.
    /// </summary>
    void Awake()
    {
        var firstTime = Game.SlotGame.Server.PlayerLocalData.FirstTime;
        Game.SlotGame.Server.ServerEvents.TIMED_OUT += ServerEvents_TIMED_OUT;
        Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
        SigningIn.SetActive(false);
        MachineLoading.Activate(false, false);
        // Assets from the previous scene are unloaded and collected, since the splash screen can
        // be reloaded from settings.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Set the loginButton and Later Buttons active.
    /// </summary>
    void ServerEvents_CONNECTION_BREAK()
    {
        // selectedButton is -1 during a Facebook attempt, which shows the buttons again; otherwise
        // the lobby loads anyway.
        if (selectedButton == -1)
        {
            isSelected = false;
            Game.SlotGame.Server.PlayerLocalData.LoginTypeProp = Game.SlotGame.Server.LoginType.GUEST;
            SigningIn.transform.GetChild(0).GetComponent<UILabel>().text = "Connection Error";
            laterButton.SetActive(true);
            loginButton.SetActive(true);
        }
        else
            LoadLobby();
    }

    /// <summary>
    /// Tims the out event change the UI and the Login Loading Screen.
    /// </summary>
    /// <param name="obj">Object.</param>
    void ServerEvents_TIMED_OUT(int obj)
    {
        // Only timeout code 1 is handled; a guest attempt (1) goes on to the lobby, a Facebook
        // attempt (-1) gets the buttons back.
        if (obj == 1)
        {
            Game.SlotGame.Server.API.Disconnect(true);

            if (selectedButton == -1)
            {
                SigningIn.transform.GetChild(0).GetComponent<UILabel>().text = "Connection Error";
                laterButton.SetActive(true);
                loginButton.SetActive(true);
            }
            else if (selectedButton == 1)
                LoadLobby();

            isSelected = false;
        }
    }

    /// <summary>
    /// Execute when the game object enabled.
    /// Also set all the events to be initialized.
    /// Login model.
    /// </summary>
    void OnEnable()
    {
        // The persistent object has to exist before the other calls, since they use API.instance.
        InstantiateDontDestroyOnLoad();
        EventManager.HideLoadingScreen();
        EconomyManager.Initialize();
        loginButton.SetActive(false);
        laterButton.SetActive(false);
        Login();
    }

    /// <summary>
    /// COnfirm of the internet connection for the Login.
    /// Checks the server status.
    /// Set the Player Login Type to GUest or FB.
    /// </summary>
    void Login()
    {
        if (Game.SlotGame.Server.API.IsInternetAvailable(false))
        {
            SigningIn.SetActive(true);
            // The flag keeps a second status request from starting while one is pending, and also
            // arms the 10 s watchdog in Update.
            if (!maintenanceTimeStarted)
            {
                maintenanceTimeStarted = true;
                maintenanceTime = 10f;
                Game.SlotGame.Server.HttpAPI.ServerStatusAPI(status =>
                    {
                        // A late reply after the watchdog fired, or after the scene changed, is
                        // ignored; the flag is reset in both cases.
                        if(maintenanceTimeStarted && Application.loadedLevel == (int)Scenes.INIT)
                        { 
		                    SigningIn.SetActive(false);
                            if (status == Game.SlotGame.Server.ServerStatus.RUNNING)
                            {
                                if (Game.SlotGame.Server.PlayerLocalData.LoginTypeProp == Game.SlotGame.Server.LoginType.FB)
                                {
                                    SigningIn.SetActive(true);
                                    laterButton.SetActive(false);
                                    loginButton.SetActive(false);
                                    SigningIn.transform.GetChild(0).GetComponent<UILabel>().text = "Loading data . . .";
                                    FBLogin();
                                }
                                else if (Game.SlotGame.Server.PlayerLocalData.LoginTypeProp == Game.SlotGame.Server.LoginType.GUEST)
                                {
                                    loginButton.SetActive(true);
                                    laterButton.SetActive(true);
                                }
                            }
                            else
                            {
                                PopUpStrings popUpString = PopUpConstants.MAINTAINENANCE;
                                if (status == Game.SlotGame.Server.ServerStatus.NONE)
                                    popUpString = PopUpConstants.NO_INTERNET_RETRY_SPLASH;
                                // With no internet, the popup offers Retry and Lobby; for
                                // maintenance, the first button quits the app.
                                if (status == Game.SlotGame.Server.ServerStatus.NONE)
                                    GeneralPopUp.ShowPopUp(PopUpConstants.NO_INTERNET_RETRY_SPLASH, delegate
                                    {
                                        GeneralPopUp.instance.SetActive(false);
                                        Login();
                                    }, delegate
                                        {
                                            GeneralPopUp.instance.SetActive(false);
                                            LoadLobby();
                                        }, 1);
                                else
                                    GeneralPopUp.ShowPopUp(popUpString, delegate
                                        {
                                            GeneralPopUp.instance.gameObject.SetActive(false);
                                            GoogleAnalytics.gaInstance.StopGATracker();
                                            Application.Quit();
                                        }, delegate
                                        {
                                            GeneralPopUp.instance.SetActive(false);
                                            LoadLobby();
                                        }, 1);
                            }
		                }
                 	maintenanceTime = 10f;
                    maintenanceTimeStarted = false;
         	    });
            }
        }
        else
        {
            loginButton.SetActive(true);
            laterButton.SetActive(true);
        }
    }

    /// <summary>
    /// Login to the Facebook.
    /// </summary>
    private void FBLogin()
    {
        // -1 marks a Facebook attempt for the timeout and connection-break handlers.
        selectedButton = -1;
        isSelected = true;
        Game.SlotGame.Server.ServerEvents.TriggerRequestingServer(1);
        Game.SlotGame.Server.FacebookAPI.instance.Initialize(1, delegate(JsonObject response)
        {
            FBLoginResponse(response);
        });
    }
	
	/// <summary>
	/// Instantiates the don't destroy on load, if the API is not there yet.
	/// </summary>
	void InstantiateDontDestroyOnLoad()
    {
		if (Game.SlotGame.Server.API.instance == null)
		{
			var obj = Instantiate (Resources.Load ("DontDestroyOnLoad", typeof(GameObject))) as GameObject;
			DontDestroyOnLoad (obj);
		}
	}
	/// <summary>
	/// Update this instance.
	/// Checks the Load Level progrss.
	/// Checks the Maintaince time.
	/// </summary>
	void Update()
	{
		if(async != null)
		{
			slider.value = async.progress;
		}
		if (maintenanceTimeStarted && maintenanceTime > 0)
        {
            // If no status reply comes within 10 seconds, the retry popup is shown and the flag is
            // reset, so the late reply is dropped.
            maintenanceTime -= Time.deltaTime;
            if(maintenanceTime < 0)
            {
                maintenanceTime = 10f;
                maintenanceTimeStarted = false;
                GeneralPopUp.ShowPopUp(PopUpConstants.NO_INTERNET_RETRY_SPLASH, delegate
                {
                    GeneralPopUp.instance.SetActive(false);
                    Login();
                }, delegate
                {
                    GeneralPopUp.instance.SetActive(false);
                    LoadLobby();
                }, 1);
            }
        }
	}
	
    /// <summary>
    /// Loads the lobby.
    /// </summary>
    void LoadLobby()
    {
        Logger.UnityLog("Lobby Called");
        async = Application.LoadLevelAsync("Lobby");
        slider.gameObject.SetActive(true);
    }

    /// <summary>
    /// Executed on Login-button click.
    /// Set the login type to FB or Guest.
    /// </summary>
    /// <param name="button">Button.</param>
	public void OnButtonClick(GameObject button)
	{
		// isSelected stops a second tap while a login is still running.
		if(!isSelected)
		{
			switch(button.name)
			{
			case "LoginButton":
                Game.SlotGame.Server.PlayerLocalData.LoginTypeProp = Game.SlotGame.Server.LoginType.FB;
			    if (Game.SlotGame.Server.API.IsInternetAvailable(true))
			    {
			        SigningIn.SetActive(true);
			        SigningIn.transform.GetChild(0).GetComponent<UILabel>().text = "Loading data . . .";
			        FBLogin();
			    }
			    GoogleAnalytics.gaInstance.TrackEvent("Starting Game", "LoginButton");
			    break;
			case "LaterButton":
                Game.SlotGame.Server.PlayerLocalData.LoginTypeProp = Game.SlotGame.Server.LoginType.GUEST;
			    if(Game.SlotGame.Server.API.IsInternetAvailable(false))
                {
			        SigningIn.SetActive(true);
			        SigningIn.transform.GetChild(0).GetComponent<UILabel>().text = "Loading data . . .";
			        GuestLogin();
			    }
			    else
                    LoadLobby();
			    GoogleAnalytics.gaInstance.TrackEvent("Starting Game", "LaterButton");
			    break;
			}
		}
	}

	
    /// <summary>
    /// GUest Login start.
    /// Connection ot the server.
    /// Get connector response from the server.
    /// </summary>
    private void GuestLogin()
    {
        isSelected = true;
        selectedButton = 1;
        Game.SlotGame.Server.PlayerLocalData.LoginTypeProp = Game.SlotGame.Server.LoginType.GUEST;
        Game.SlotGame.Server.API.Disconnect(false);
        Game.SlotGame.Server.ServerEvents.TriggerRequestingServer(1);
        Game.SlotGame.Server.API.Request("gate.gateHandler.getConnector", delegate(JsonObject response)
            {
                GuestLoginResponse(response);
            }, false, false);
    }
	
	/// <summary>
	/// Guests the login response.
	/// After getting the responce, Load Lobby.
	/// Deactive the Loading UI.
	/// </summary>
	/// <param name="response">Response.</param>
	void GuestLoginResponse(JsonObject response)
	{
		// The reply is ignored once the scene has changed or the attempt was cancelled by a
		// timeout.
		if (isSelected && Application.loadedLevel == (int)Scenes.INIT)
		{
			LoadLobby ();
            SigningIn.SetActive(false);
            isSelected = false;
        }
	}
	
	/// <summary>
	/// FBs the login response.
	/// </summary>
	/// <param name="response">Response.</param>
    void FBLoginResponse(JsonObject response)
    {
        if (isSelected && Application.loadedLevel == (int)Scenes.INIT)
        {
            SigningIn.SetActive(false);
            isSelected = false;
            if (response != null)
            {
                // "Already logged in" and code 500 both return the player to the button choice; a
                // missing key would throw.
                if (response["message"].ToString() != "User is already logged in" && response["code"].ToString() != "500")
                {
                    LoadLobby();
                }
                else
                {
                    laterButton.SetActive(true);
                    loginButton.SetActive(true);
                }
            }
            else
            {
                laterButton.SetActive(true);
                loginButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Used to remoe all the event on destory.
    /// </summary>
    void OnDestroy()
    {
        Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
        Game.SlotGame.Server.ServerEvents.TIMED_OUT -= ServerEvents_TIMED_OUT;
    }
}
