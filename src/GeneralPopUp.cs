/*
 * Shows one of several child dialogs as a singleton panel and sends its OK and Cancel clicks to
 * actions the caller supplies. On a server connection break, outside scene 0 and for Facebook
 * logins only, it shows a connection-lost dialog. That dialog's OK retries the Facebook login and
 * its Cancel falls back to guest mode. The isFBRetryOpen flag makes ShowPopUp ignore new requests,
 * and disabling the panel clears it, drops the callbacks and restores the time scale. ShowPopUp
 * reads the static instance, so Awake must have run first.
 */
using UnityEngine;
using Game.SlotGame.Server;
using SimpleJson;

public class GeneralPopUp: MonoBehaviour
{

#region Variable Declaration
	public GameObject[] popUps;	
	public static GeneralPopUp instance;
	private System.Action okCallBack;
	private System.Action cancelCallBack;
	private int currentPopUp;
    public UISprite deletePopUpSprite;
	private int machine=1;
	private bool isFBRetryOpen=false;
	private bool connecting;
#endregion

	void Awake()
	{
		instance = this;
		// The panel starts hidden, but the event subscriptions below stay in place because they
		// are removed only in OnDestroy.
		instance.gameObject.SetActive(false);
		Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
        Game.SlotGame.Server.ServerEvents.TIMED_OUT += HandleTIMED_OUT;

    }

    void OnEnable()
    {
        // This pauses the game while the panel is shown in scene index 2, and OnDisable sets the
        // time scale back to 1.
        if (Application.loadedLevel == 2)
        {
            Time.timeScale = 0.0f;
        }
    }

    void HandleTIMED_OUT(int obj)
    {
    }

	void OnDestroy()
	{
		instance = null;
		Game.SlotGame.Server.ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
		
		Game.SlotGame.Server.ServerEvents.TIMED_OUT -= HandleTIMED_OUT;
	}

	void ServerEvents_CONNECTION_BREAK ()
	{
		Logger.UnityLog("ServerEvents_CONNECTION_BREAK");
		// This if has no braces, so both conditions must hold before the dialog is shown.
		if (Application.loadedLevel != 0)		
		if( PlayerLocalData.LoginTypeProp == LoginType.FB ){

			ShowPopUp(

				PopUpConstants.CONNECTION_LOST, 
						()=>{
							Time.timeScale = 1.0f;
							connecting = true;
							API.Disconnect(false);
							
							if (API.IsInternetAvailable (true))
							{
								ServerEvents.TriggerRequestingServer(10);

								FacebookAPI.instance.Initialize(10, (JsonObject response) =>
								{
									Logger.UnityLog("FB response : "+response);
									OnLoginResponse(response);
								});
							}
							else{
								OnLoginResponse(null);
							}
						},
						()=>{
							Time.timeScale = 1.0f;
							PlayerLocalData.LoginTypeProp = LoginType.GUEST;
							MachineLoading.Activate(true, false);

							instance.gameObject.SetActive(false);
							AndroidUtility.instance.CloseAllPopUps(0);
						}, 1
					);

        // This is set after ShowPopUp, which would otherwise skip the dialog. From here on, other
        // pop-ups are ignored until OnLoginResponse or OnDisable clears it.
        isFBRetryOpen = true;
	
		}
	}

	void OnLoginResponse(JsonObject response)
	{

		// The panel closes only for a non-null response whose message is not the already-logged-in
		// text and whose code is not 500. Otherwise the dialog stays open and still blocks other
		// pop-ups.
		if(isFBRetryOpen && response != null && response["message"].ToString() != "User is already logged in" && response["code"].ToString()!="500"){
			isFBRetryOpen = false;
			instance.gameObject.SetActive(false);
			ServerEvents.TriggerConnectionJoined();

			
        }
	}

#region Static Methods
	public static void ShowPopUp(PopUpStrings texts, System.Action okCallBack = null, System.Action cancelCallBack = null,int machine=1)
	{
        if (!instance.isFBRetryOpen)
        {
			instance.machine = machine;
			Logger.UnityLog("ShowPopUp");
            instance.gameObject.SetActive(true);
			// The previous child is hidden before the index changes, and currentPopUp starts at 0.
			instance.popUps[instance.currentPopUp].SetActive(false);
			instance.SetCurrentPopUp(texts);
			instance.popUps[instance.currentPopUp].SetActive(true);
			instance.okCallBack = okCallBack;
			instance.cancelCallBack = cancelCallBack;
			Debug.Log("Machine number : "+machine);
        }
	}
#endregion

	/// <summary>
	/// When a callback exists, that callback has to close the panel itself. Without one, the panel
	/// closes unless the blocking flag is set.
	/// </summary>
	public void OnButtonClick(GameObject button)
	{
		switch (button.name)
		{
		case "CancelButton":
			if (cancelCallBack != null) 
			{
				cancelCallBack();
			}
			else if (!isFBRetryOpen) 
			{
				instance.gameObject.SetActive(false);
			}
			break;
		case "OkButton":
			if (okCallBack != null) 
			{
				okCallBack();
			}
			else if(!isFBRetryOpen)
			{
				instance.gameObject.SetActive(false);
			}
			break;
		}

	}
	/// <summary>
	/// Unrecognised types leave currentPopUp unchanged, so the last shown child is reused. The
	/// machine value must be set before this call, so machine 3 gives the sprite name
	/// "3_LOBBY_TITLE".
	/// </summary>
	void SetCurrentPopUp(PopUpStrings popUpType )
	{
        if (popUpType == PopUpConstants.DELETE_MACHINE)
        {
            currentPopUp = 0;
            deletePopUpSprite.spriteName = machine + "_LOBBY_TITLE";
            deletePopUpSprite.MakePixelPerfect();
            deletePopUpSprite.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        }
        else if (popUpType == PopUpConstants.EXIT_LOBBY)
			currentPopUp = 1;		
		else if (popUpType == PopUpConstants.EXIT)
			currentPopUp = 2;
		else if (popUpType == PopUpConstants.NO_INTERNET_RETRY_SPLASH)
			currentPopUp = 3;
		else if (popUpType == PopUpConstants.CONNECTION_LOST)
			currentPopUp = 4;
		else if (popUpType == PopUpConstants.MAINTAINENANCE){
            // Maintenance sets the blocking flag, so it can't be replaced until the panel is
            // disabled.
            isFBRetryOpen = true;
			currentPopUp = 5;
		}
	}

	void OnDisable()
	{
        isFBRetryOpen = false;
		okCallBack = null;
		cancelCallBack = null;
        Time.timeScale = 1.0f;
		popUps[currentPopUp].SetActive(false);
	}

	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
}
