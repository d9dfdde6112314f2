/*
 * Shows the gifts other players sent, and lets the player collect each one or collect it and send
 * the same gift type back. Start stores the dialog's object in a static field and hides it.
 * Activate reopens it when online and logged in with LoginType.FB, and shows the login popup
 * otherwise. AddItemInList downloads the list and builds one row per gift, named by its list
 * index; both handlers use that name to find the gift. Rewards are worked out from the loyalty
 * level, and OnDisable destroys all rows so the next opening builds them again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.SlotGame.Server;

public class CollectGiftsDialogBox : MonoBehaviour
{
  [SerializeField]
  public static GameObject CollectGifts_go; //Its the lanscape screen game object
  [SerializeField]
  public GameObject CollectGiftPrefab;
  [SerializeField]
  public GameObject GiftContents; //Its the big Box inside the screen
  [SerializeField]
  public GameObject Transparent; //Its the transperent box
  [SerializeField]
  public GameObject GiftsAwaitYouDialog;
  [SerializeField]
  public UIGrid GridView; // Name of the Grid
  [SerializeField]
  public UILabel LoadingText; //Its loading .... instance
  [SerializeField]
  public UILabel chooseAmachine; //Choose text
  [SerializeField]
  public UILabel giftCount; // Action Count
  /// <summary>
  /// Filled by the download callback. Entry i belongs to the row named i, and the click handlers
  /// get i back with int.Parse on the row name.
  /// </summary>
  private List<GiftData> GiftRecievedList; //Its Copy of List for using later in the code
  /// <summary>
  /// Set while a download is pending, so reopening the dialog does not start a second request.
  /// </summary>
  private bool isDownloading = false; // It means somewehere we are downloading and we might get stuck up
  /// <summary>
  /// The base coin gift, which Loyaltycoinsgift multiplies by loyalty level.
  /// </summary>
  private int defaultCoinsGift = 1000;


  /// <summary>
  /// using it for the time of game start.
  /// </summary>
  void Start()
  {
    CollectGifts_go = this.gameObject;
    this.gameObject.SetActive(false);
    chooseAmachine.gameObject.SetActive(false);

    // The gift-count badge shows only when logged in with at least one gift. Otherwise its parent
    // is hidden.
    if (API.state == OnlineState.LOGGED_IN && ProfileManager.MyProfile.GiftCount > 0)
    {
      giftCount.text = ProfileManager.MyProfile.GiftCount.ToString();
    }
    else
    {
      giftCount.transform.parent.gameObject.SetActive(false);
    }
  }

  public static void Activate()
  {

    if (API.IsInternetAvailable(true))
    {
      if (API.state == OnlineState.LOGGED_IN && PlayerLocalData.LoginTypeProp == LoginType.FB)
      {
        CollectGiftsDialogBox dialogBox = CollectGifts_go.GetComponent<CollectGiftsDialogBox>();
        CollectGifts_go.SetActive(true);
        dialogBox.GiftsAwaitYouDialog.SetActive(false);
        dialogBox.LoadingText.gameObject.SetActive(true);
        // Plays the open tweens forward. Deactive plays the same tweens in reverse.
        dialogBox.GiftContents.GetComponent<TweenScale>().PlayForward();
        dialogBox.Transparent.GetComponent<TweenAlpha>().PlayForward();
        dialogBox.AddItemInList();
      }
      else
      {
        FBLoginRequiredPopUp.Activate();
      }
    }
  }


  /// <summary>
  /// Coins by loyalty level: levels 1 and 2 give 1000, and a level n from 3 to 7 gives 1000 × (n −
  /// 1), so level 5 gives 4000. Any other level gives 1000.
  /// </summary>
  public int Loyaltycoinsgift()
  {
    int loyaltyCoinsGift = defaultCoinsGift;
    switch (EconomyManager.LoyaltyLevel)
    {
      case 1:
        loyaltyCoinsGift = defaultCoinsGift;
        break;
      case 2:
        loyaltyCoinsGift = defaultCoinsGift;
        break;
      case 3:
        loyaltyCoinsGift = defaultCoinsGift * 2;
        break;
      case 4:
        loyaltyCoinsGift = defaultCoinsGift * 3;
        break;
      case 5:
        loyaltyCoinsGift = defaultCoinsGift * 4;
        break;
      case 6:
        loyaltyCoinsGift = defaultCoinsGift * 5;
        break;
      case 7:
        loyaltyCoinsGift = defaultCoinsGift * 6;
        break;
      default:
        loyaltyCoinsGift = 1000;
        break;
    }
    return loyaltyCoinsGift;
  }

  /// <summary>
  /// Free spins by loyalty level: 3 at level 1, 5 at level 2, 10 at levels 3–4 and 15 at levels
  /// 5–7. Any other level gives 3.
  /// </summary>
  public int Loyaltyfreespinsgift()
  {
    int loyaltyfreeSpinsGift = 3;
    switch (EconomyManager.LoyaltyLevel)
    {
      case 1:
        loyaltyfreeSpinsGift = 3;
        break;
      case 2:
        loyaltyfreeSpinsGift = 5;
        break;
      case 3:
        loyaltyfreeSpinsGift = 10;
        break;
      case 4:
        loyaltyfreeSpinsGift = 10;
        break;
      case 5:
        loyaltyfreeSpinsGift = 15;
        break;
      case 6:
        loyaltyfreeSpinsGift = 15;
        break;
      case 7:
        loyaltyfreeSpinsGift = 15;
        break;
      default:
        loyaltyfreeSpinsGift = 3;
        break;
    }
    return loyaltyfreeSpinsGift;
  }

  private void AddItemInList()
  {
    LoadingText.text = "Loading .....";
    // If a download is already pending, only the loading text is reset. No new request is made and
    // no rows are added.
    if (!isDownloading)
    {
      isDownloading = true;
      SocialAPI.DownloadGiftsReceived(ProfileManager.MyProfile.LoginToken, (data) =>
      {
        isDownloading = false;
        // The reply can arrive after the dialog has closed. In that case no rows are built, but
        // the pending flag is still cleared, so the next opening can download again.
        if (gameObject.activeInHierarchy)
        {
          if (data.Count > 0)
          {
            LoadingText.gameObject.SetActive(false);
          }
          else
          {
            // An empty list shows the "gifts await you" panel instead of rows.
            GiftsAwaitYouDialog.SetActive(true);
            LoadingText.gameObject.SetActive(false);
          }
          GiftRecievedList = data;
          // The amounts shown come from the current loyalty level, not from the gift data. The
          // collect handlers call the same methods again when they credit the reward.
          int tempCoins = Loyaltycoinsgift();
          int tempFreeSpins = Loyaltyfreespinsgift();
          GridView.Reposition();
          for (int i = 0; i < data.Count; i++)
          {
            // Each row is named after its index so the click handlers can find the matching list
            // entry.
            GameObject temp = NGUITools.AddChild(GridView.gameObject, CollectGiftPrefab);
            temp.name = i.ToString();
            // The prefab's fifth child holds the row's UITexture, and a reference to it is stored
            // on the gift entry.
            data[i].Texture = temp.transform.GetChild(4).GetComponentInChildren<UITexture>();
            // Binds both buttons to the handlers by method name and passes this row as their param
            // argument.
            CreateEventParam("ClickOnCollectButton", temp, temp.transform.FindChild("ButtonParent/CollectButton").GetComponentInChildren<UIEventTrigger>());
            CreateEventParam("ClickOnCollect_GiftBackButton", temp, temp.transform.FindChild("ButtonParent/CollectAndGift").GetComponentInChildren<UIEventTrigger>());
            temp.transform.GetChild(0).GetComponent<UILabel>().text = data[i].Full_name;
            // A gift type other than "coins" or "freespins" leaves the second label with the
            // prefab's text.
            if (GiftRecievedList[i].Gift_type == "coins")
            {
              temp.transform.GetChild(1).GetComponent<UILabel>().text = "Recieved " + tempCoins.ToString() + " Coins";
            }
            else if (GiftRecievedList[i].Gift_type == "freespins")
            {
              temp.transform.GetChild(1).GetComponent<UILabel>().text = "Recieved " + tempFreeSpins.ToString() + " Free Spins";
            }
          }
          // Repositions the grid again after adding the rows, so the new children are laid out.
          GridView.Reposition();
        }
      });
    }
  }

  public void ClickOnCollectButton(GameObject param)
  {
    Logger.UnityLog("ClickOnCollectButtonNetwork");
    if (API.IsInternetAvailable(true))
    {
      MachineLoading.Activate(true);
      Logger.UnityLog("ClickOnCollectButtoncollect");
      // The loading screen stays up until the collect reply arrives, and is hidden whether or not
      // the dialog is still open.
      SocialAPI.CollectGift(GiftRecievedList[int.Parse(param.name)].Id, (success) =>
      {
        MachineLoading.Activate(false);
        // The row is updated and the reward credited only while the dialog is still shown.
        if (gameObject.activeInHierarchy)
        {
          GameObject tempObject = param.transform.FindChild("ButtonParent").gameObject;
          // Hides the two action buttons and shows the third child, the status label, in their
          // place.
          tempObject.transform.GetChild(0).gameObject.SetActive(false);
          tempObject.transform.GetChild(1).gameObject.SetActive(false);
          tempObject.transform.GetChild(2).gameObject.SetActive(true);
          if (success)
          {
            tempObject.transform.GetChild(2).GetComponentInChildren<UILabel>().text = "Collected";
            // Lowers the profile's gift count and hides the badge once it reaches zero.
            ChangeGiftCount();
            if (GiftRecievedList[int.Parse(param.name)].Gift_type == "coins")
            {
              // Coins are added and saved at once. Free spins only add to freeSpinsGifted and show
              // the "choose a machine" prompt.
              EconomyManager.totalCoins += Loyaltycoinsgift();
              EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0.0f, 50);
              EconomyManager.SaveDataToFile(true);
            }
            else if (GiftRecievedList[int.Parse(param.name)].Gift_type == "freespins")
            {
              EconomyManager.freeSpinsGifted += Loyaltyfreespinsgift();
              chooseAmachine.gameObject.SetActive(true);
            }
            string eventName = Constants.CustomEvents.GiftReceived.ToString();
            var CustomEventProperties = new Dictionary<string, object>();
            CustomEventProperties.Add("GiftType", GiftRecievedList[int.Parse(param.name)].Gift_type.ToString());
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, CustomEventProperties);
          }
          else
          {
            tempObject.transform.GetChild(2).GetComponentInChildren<UILabel>().text = "Please try Later!!";
          }
        }
      });
    }
    // Logged on every click, including when there is no connection and nothing was requested.
    GoogleAnalytics.gaInstance.TrackEvent("CollectGift", "ClickOnCollectButton");
  }

  private void ChangeGiftCount()
  {
    ProfileManager.MyProfile.GiftCount--;
    if (API.state == OnlineState.LOGGED_IN && ProfileManager.MyProfile.GiftCount > 0)
    {
      giftCount.text = ProfileManager.MyProfile.GiftCount.ToString();
    }
    else
    {
      giftCount.transform.parent.gameObject.SetActive(false);
    }
  }

  public void ClickOnCollect_GiftBackButton(GameObject param)
  {
    Logger.UnityLog("ClickOnCollect_GiftBackButtonNetwork");
    if (API.IsInternetAvailable(true))
    {
      Logger.UnityLog("ClickOnCollect_GiftBackButtoncollect");
      MachineLoading.Activate(true);
      SocialAPI.CollectGift(GiftRecievedList[int.Parse(param.name)].Id, (success) =>
      {
        // After a successful collect the spinner stays up until the send-back reply.
        if (gameObject.activeInHierarchy)
        {
          GameObject tempObject = param.transform.FindChild("ButtonParent").gameObject;
          tempObject.transform.GetChild(0).gameObject.SetActive(false);
          tempObject.transform.GetChild(1).gameObject.SetActive(false);
          tempObject.transform.GetChild(2).gameObject.SetActive(true);
          if (success)
          {
            tempObject.transform.GetChild(2).GetComponentInChildren<UILabel>().text = "Collected";
            ChangeGiftCount();
            if (GiftRecievedList[int.Parse(param.name)].Gift_type == "coins")
            {
              EconomyManager.totalCoins += Loyaltycoinsgift();
              EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0.0f, 50);
              EconomyManager.SaveDataToFile(true);
            }
            else if (GiftRecievedList[int.Parse(param.name)].Gift_type == "freespins")
            {
              EconomyManager.freeSpinsGifted += Loyaltyfreespinsgift();
              chooseAmachine.gameObject.SetActive(true);
            }
          }
          else
          {
            tempObject.transform.GetChild(2).GetComponentInChildren<UILabel>().text = "Please try Later!!";
          }
        }
        // The send-back starts after any successful collect, even if the dialog has closed. Its
        // reply checks activeInHierarchy again before touching the row.
        if (success)
        {
          // Sends a gift of the same type to the sender's token. receivedFromServer separates an
          // "already sent" reply from a plain failure.
          SocialAPI.SendGift(ProfileManager.MyProfile.LoginToken, GiftRecievedList[int.Parse(param.name)].LoginToken, GiftRecievedList[int.Parse(param.name)].Gift_type, (successTwo, receivedFromServer) =>
          {
            MachineLoading.Activate(false);
            if (gameObject.activeInHierarchy)
            {
              GameObject tempObject = param.transform.FindChild("ButtonParent").gameObject;
              if (successTwo)
              {
                // Writes into the first UILabel found under ButtonParent.
                tempObject.GetComponentInChildren<UILabel>().text = "Gift Successfully Sent!!";
                string sentEventName = Constants.CustomEvents.GiftSent.ToString();
                var sentEventProperties = new Dictionary<string, object>();
                sentEventProperties.Add("GiftType", GiftRecievedList[int.Parse(param.name)].Gift_type.ToString());
                UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(sentEventName, sentEventProperties);
              }
              else if (receivedFromServer)
              {
                tempObject.GetComponentInChildren<UILabel>().text = "Gift Already Sent!!";
              }
              else
              {
                tempObject.GetComponentInChildren<UILabel>().text = "Sending Failed";
              }
            }
          });
          // The received event is recorded as soon as the send-back request starts, before its
          // reply.
          string eventName = Constants.CustomEvents.GiftReceived.ToString();
          var CustomEventProperties = new Dictionary<string, object>();
          CustomEventProperties.Add("GiftType", GiftRecievedList[int.Parse(param.name)].Gift_type.ToString());
          UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, CustomEventProperties);
        }
        else
          MachineLoading.Activate(false);
      });
    }
    GoogleAnalytics.gaInstance.TrackEvent("CollectGift", "ClickOnCollect_GiftBackButton");
  }

  public void CreateEventParam(string methodName, GameObject temp, UIEventTrigger trg)
  {
    // Builds a delegate that calls the named method on this component. The row is set as its first
    // parameter.
    EventDelegate eventDelegate = new EventDelegate(this, methodName);
    trg.onClick.Add(eventDelegate);
    eventDelegate.parameters[0] = new EventDelegate.Parameter(temp, "param");
  }
  /// <summary>
  /// Deactiveates the Info Screen
  /// </summary>
  public void Deactive()
  {
    GiftContents.GetComponent<TweenScale>().PlayReverse();
    Transparent.GetComponent<TweenAlpha>().PlayReverse();
    // The 0.7 s delay lets the reverse tweens finish before the object is hidden.
    Invoke("DelayForDeactive", 0.7f);
  }

  /// <summary>
  /// This is for removing the screen after the transition.
  /// </summary>
  private void DelayForDeactive()
  {
    this.gameObject.SetActive(false);
  }

  void OnDisable()
  {
    // DestroyImmediate lowers childCount on each pass, so the loop ends once the grid is empty.
    while (GridView.transform.childCount > 0)
    {
      DestroyImmediate(GridView.transform.GetChild(0).gameObject);
    }
  }

  void OnDestroy()
  {
    // Cleared so the static Activate does not reach a destroyed object through this field.
    CollectGifts_go = null;
  }

}
