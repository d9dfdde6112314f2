/*
 * Reacts to server connection breaks and time-outs, and offers retry and offline actions. Awake
 * hides the popup and subscribes, and OnDestroy unsubscribes. A break during a retry, or a
 * time-out with code 5, disconnects, shows the loading screen, hides the popup and closes all
 * popups. Any other break only marks isFBRetryOpen, and only when logged in with LoginType.FB
 * outside scene 0. While enabled in scene 2 the game is paused through Time.timeScale, which is
 * restored on disable or when a button is pressed.
 */
using Game.SlotGame.Server;
using UnityEngine;

public class ConnectionLostPopUp : MonoBehaviour
{
  /// <summary>
  /// While true, ShowPopUp does not show the popup. Retry, offline and failure all clear it.
  /// </summary>
  private bool isFBRetryOpen;

  /// <summary>
  /// True from TryAgain until the popup is disabled. A break during that time is treated as a
  /// failed retry.
  /// </summary>
  private bool connecting;

  private void Awake()
  {
    gameObject.SetActive(false);
    // Subscribed in Awake rather than OnEnable, so the events still arrive while the popup is
    // hidden.
    ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
    ServerEvents.TIMED_OUT += HandleTIMED_OUT;
  }

  void OnEnable()
  {
    if (Application.loadedLevel == 2)
    {
      Time.timeScale = 0.0f;
    }
  }

  private void OnRetryFailed()
  {
    isFBRetryOpen = false;
    API.Disconnect(true);
    MachineLoading.Activate(true);
    Logger.UnityLog("HandleTIMED_OUT");
    SetActive(false);
    AndroidUtility.instance.CloseAllPopUps();
  }

  private void HandleTIMED_OUT(int obj)
  {
    if (obj == 5)
    {
      OnRetryFailed();
    }
  }

  void OnDestroy()
  {
    ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
    ServerEvents.TIMED_OUT -= HandleTIMED_OUT;
  }

  void ServerEvents_CONNECTION_BREAK()
  {
    Logger.UnityLog("ServerEvents_CONNECTION_BREAK");
    if (connecting)
    {
      OnRetryFailed();
      return;
    }
    if ((PlayerLocalData.LoginTypeProp == LoginType.FB) && (Application.loadedLevel != 0))
    {
      isFBRetryOpen = true;
    }
  }

  private void ShowPopUp()
  {
    if (!isFBRetryOpen)
    {
      gameObject.SetActive(true);
    }
  }

  private void OnDisable()
  {
    connecting = false;
    Time.timeScale = 1.0f;
  }

  public void SetActive(bool value)
  {
    Logger.UnityLog("Active False");
    gameObject.SetActive(value);
  }

  public void OnButtonClick(GameObject button)
  {
    switch (button.name)
    {
      case "TryAgain":
        OnTryAgain();
        break;
      case "Support":
        OnSupport();
        break;
      case "Offline":
        OnOffline();
        break;
    }
  }

  void OnTryAgain()
  {
    Time.timeScale = 1.0f;
    Logger.UnityLog("Called 1");
    connecting = true;
    ServerEvents.TriggerRequestingServer(5);
    FacebookAPI.instance.Initialize(5, delegate(SimpleJson.JsonObject response)
    {
      Logger.UnityLog("FB response : " + response);

      if (isFBRetryOpen)
      {
        isFBRetryOpen = false;
        GeneralPopUp.instance.SetActive(false);
        // A null response, an "already logged in" message or code 500 counts as failure. Outside
        // scene 0 that shows the loading screen and closes the popups.
        if ((response != null) && (response["message"].ToString() != "User is already logged in") && (response["code"].ToString() != "500"))
        {
          ServerEvents.TriggerConnectionJoined();
        }
        else
        {
          if (Application.loadedLevel != 0)
          {
            MachineLoading.Activate(true);
            SetActive(false);
            AndroidUtility.instance.CloseAllPopUps();
          }
        }
      }
    });
  }

  void OnSupport()
  {
  }

  void OnOffline()
  {
    Logger.UnityLog("Called 2");
    Time.timeScale = 1.0f;
    if (isFBRetryOpen)
    {
      isFBRetryOpen = false;
      MachineLoading.Activate(true);
      SetActive(false);
      AndroidUtility.instance.CloseAllPopUps();
    }
  }
}
