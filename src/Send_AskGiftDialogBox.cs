/*
 * Runs a gift-sending dialog for players logged in online with the FB login type. Activate opens
 * it through the static Send_AskGiftDialogBox_go, which Start sets before hiding the object.
 * Activate then downloads the friend list and builds one row for each friend whose gift is not yet
 * sent. Each row's send buttons hand the row object back to a handler, which maps the row's name
 * to an entry in friendsList. Closing plays the tweens in reverse, and OnDisable destroys the rows
 * so the next opening rebuilds them.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.SlotGame.Server;

public class Send_AskGiftDialogBox : MonoBehaviour {
	private static GameObject Send_AskGiftDialogBox_go;
	public GameObject SendGiftPrefab;
	public GameObject AskGiftPrefab;
	public GameObject GiftContents;
	public GameObject Transparent;
	public GameObject GiftsAwaitYouDialog;
	public UIGrid SendGiftGridView;
	public UIGrid AskGiftGridView;
	public GameObject LoadingText;

	List<FriendRequestData> friendsList;
	private bool isDownloading;

	// Use this for initialization
	void Start () {
		Send_AskGiftDialogBox_go = this.gameObject;
		gameObject.SetActive (false);
		
	}
	
	public static void Activate()
	{
        // With no connection, the dialog is not opened at all.
        if (!API.IsInternetAvailable(true))
        {
            return;
        }

		if (API.state == OnlineState.LOGGED_IN && PlayerLocalData.LoginTypeProp == LoginType.FB)
        {
			Send_AskGiftDialogBox script = Send_AskGiftDialogBox_go.GetComponent<Send_AskGiftDialogBox>();
			Send_AskGiftDialogBox_go.SetActive(true);
			script.LoadingText.SetActive (true);
			script.GiftsAwaitYouDialog.SetActive (false);
			
			script.GiftContents.GetComponent<TweenScale>().PlayForward();
			script.Transparent.GetComponent<TweenAlpha>().PlayForward();

			script.AddItemInList();
		}
		else
		{
			// Players who are not logged in online, or who use another login type, get the
			// login-required popup instead.
			FBLoginRequiredPopUp.Activate();
		}
	}

	void AddItemInList()
	{
		// This flag stops a second Activate from starting another download while one is pending.
		// It is cleared when the callback arrives.
		if (!isDownloading)
		{
			isDownloading = true;
			SocialAPI.DownloadFriendsList(ProfileManager.MyProfile.LoginToken, delegate(List<FriendRequestData> data) {
				isDownloading = false;
				// The callback can arrive after the dialog has closed. In that case the data is
				// dropped, and neither friendsList nor any rows are set.
				if(gameObject.activeInHierarchy)
				{
					bool anyGiftUnsent = false;
					for (int j = 0; j < data.Count; j++) {
						if (!data [j].GiftSent) {
							anyGiftUnsent = true;
							break;
						}
					}

					friendsList = data;
					// There are three outcomes. If any gift is unsent, the loading text is hidden
					// so the rows show. If all gifts are sent, the text stays and shows the
					// 24-hour message. If the list is empty, the gifts-await dialog is shown.
					if (data.Count > 0 && anyGiftUnsent)
					{
						LoadingText.SetActive (false);
					} 
					else if (data.Count > 0) 
					{
						LoadingText.GetComponent<UILabel> ().text = "All gifts sent to your buddies\n\n Send Gifts every 24 hours";
					}
					else
					{
						GiftsAwaitYouDialog.SetActive (true);
						LoadingText.gameObject.SetActive (false);
					}
					
					for (int i = 0; i < data.Count; i++) {
						if (!data [i].GiftSent) {
							GameObject temp = NGUITools.AddChild (SendGiftGridView.gameObject, SendGiftPrefab);
							// Rows are named by their index in data, not by their position in the
							// grid. For example, if friends 0 and 1 are already gifted, friend 2's
							// row is named "2" and still finds friendsList[2].
							temp.name = i.ToString ();
							// The child indices follow the prefab layout: 0 is the name label, 1
							// the level label, 2 the online indicator, 3 the two send buttons and
							// 4 the picture texture.
							data [i].Texture = temp.transform.GetChild (4).GetComponentInChildren<UITexture> ();

							CreateEventParam ("ClickOnSendFreeSpinButton", temp, temp.transform.GetChild (3).GetChild (0).GetComponentInChildren<UIEventTrigger> ());
							CreateEventParam ("ClickOnSendCoinsButton", temp, temp.transform.GetChild (3).GetChild (1).GetComponentInChildren<UIEventTrigger> ());
							temp.transform.GetChild (0).GetComponent<UILabel> ().text = data [i].Friendname;
							temp.transform.GetChild (1).GetComponent<UILabel> ().text = "Level " + data [i].Level.ToString ();
							if(data[i].IsOnline)
							{
								temp.transform.GetChild (2).GetChild (1).GetComponent<UISprite> ().spriteName ="collect_IMG_Green";
							}
							else
							{
								temp.transform.GetChild (2).GetChild (1).GetComponent<UISprite> ().spriteName ="collect_IMG_Red";
							}
						}
					}
					SendGiftGridView.Reposition ();
				}
			});
		}
	}

	public void ClickOnSendFreeSpinButton(GameObject param)
	{
        if (API.IsInternetAvailable(true))
        {
            MachineLoading.Activate(true);

            // friendsList must still hold the list the rows were built from, or the parsed index
            // points at the wrong friend.
            SocialAPI.SendGift(ProfileManager.MyProfile.LoginToken, friendsList[int.Parse(param.name)].Login_token,
                            "freespins",
                            delegate(bool success, bool receivedFromServer)
                            {
                                MachineLoading.Activate(false);
                                if (gameObject.activeInHierarchy)
                                {
                                    // Both send buttons are replaced with the message child, so a
                                    // row can send only once per opening.
                                    GameObject obj = param.transform.FindChild("ButtonParent").gameObject;
                                    obj.transform.GetChild(0).gameObject.SetActive(false);
                                    obj.transform.GetChild(1).gameObject.SetActive(false);
                                    obj.transform.GetChild(2).gameObject.SetActive(true);
                                    if (success)
                                        obj.GetComponentInChildren<UILabel>().text = "You have sent freespins!!";
                                    else if (receivedFromServer)
                                        obj.GetComponentInChildren<UILabel>().text = "Gift Already Sent!!";
                                    else
                                        obj.GetComponentInChildren<UILabel>().text = "Sending Failed";

									//---------- Analytics
									string nameOfEvent = Constants.CustomEvents.GiftSent.ToString();
                                    Dictionary<string, object> properties = new Dictionary<string, object>();
									properties.Add("GiftType", "freespins");
									if (success)
										UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(nameOfEvent, properties);
									//------------------------------------------------
                                }
                            });
        }
		GoogleAnalytics.gaInstance.TrackEvent("SendGift","SendFreeSpinGiftClicked");
	}

	public void ClickOnSendCoinsButton(GameObject param)
	{
		MachineLoading.Activate(true);

		SocialAPI.SendGift(ProfileManager.MyProfile.LoginToken, friendsList[int.Parse(param.name)].Login_token,
	                   	   "coins",
		                   delegate(bool success, bool receivedFromServer) {
								MachineLoading.Activate(false);
								if(gameObject.activeInHierarchy)
								{
									GameObject obj = param.transform.FindChild("ButtonParent").gameObject;
									obj.transform.GetChild(0).gameObject.SetActive(false);
									obj.transform.GetChild(1).gameObject.SetActive(false);
									obj.transform.GetChild(2).gameObject.SetActive(true);
									if (success)
										obj.GetComponentInChildren<UILabel>().text = "You have sent Coins!!";
									else if (receivedFromServer)
										obj.GetComponentInChildren<UILabel>().text = "Gift Already Sent!!";
									else
										obj.GetComponentInChildren<UILabel>().text = "Sending Failed";

									//---------- Analytics
									string nameOfEvent = Constants.CustomEvents.GiftSent.ToString();
									Dictionary<string, object> properties = new Dictionary<string, object>();
									properties.Add("GiftType", "coins");
									if (success)
										UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(nameOfEvent, properties);
									//------------------------------------------------
								}
							});
		GoogleAnalytics.gaInstance.TrackEvent("SendGift","SendCoinsGiftClicked");
	}

	void OnDisable()
	{
		// Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
		// and every row is removed.
		for (int i =0; i< SendGiftGridView.transform.childCount; i++) 
		{
			Destroy(SendGiftGridView.transform.GetChild(i).gameObject);
		}
	}

	public void CreateEventParam(string methodName, GameObject temp, UIEventTrigger trg)
	{
		// The handler is found by its method name on this component, so renaming a click method
		// breaks its button. Parameter 0 is set to the row so the handler receives it as param.
		EventDelegate eventDelegate = new EventDelegate(this,methodName);
		trg.onClick.Add(eventDelegate);
		eventDelegate.parameters[0] = new EventDelegate.Parameter(temp, "param");
	}

	public void Deactive()
	{
		GiftContents.GetComponent<TweenScale>().PlayReverse();
		Transparent.GetComponent<TweenAlpha>().PlayReverse();
		// Waits 0.7 s for the reverse tweens before deactivating, and deactivating also triggers
		// OnDisable.
		Invoke("DelayForDeactive", 0.7f);
	}
	
	void DelayForDeactive()
	{
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		Send_AskGiftDialogBox_go = null;
	}
}
