using UnityEngine;

using Game.SlotGame.Server;
using SimpleJson;

public class FBLoginRequiredPopUp : CrossHandler
{
  private static FBLoginRequiredPopUp instance;
  public GameObject FbContents; //Its the box inside the container
  public GameObject Transparent; //Its for the background


  void Awake()
  {
    // Last instance created wins; Activate depends on Awake having run in the loaded scene.
    instance = this;
    gameObject.SetActive(false);
  }

  void OnEnable()
  {
    // Server events are handled only while the popup is visible.
    ServerEvents.TIMED_OUT += ServerEvents_TIMED_OUT;
    ServerEvents.CONNECTION_BREAK += OnLoginError;
  }

  void OnDisable()
  {
    ServerEvents.TIMED_OUT -= ServerEvents_TIMED_OUT;
    ServerEvents.CONNECTION_BREAK -= OnLoginError;
  }

  private void ServerEvents_TIMED_OUT(int obj)
  {
    // Only timeout code 2, the code used by the Facebook login request, counts as a login error.
    if (obj == 2)
    {
      OnLoginError();
    }
  }

  void OnLoginError()
  {
    API.Disconnect(true);
  }


  /// <summary>
  ///function to use for showing the screen.
  /// </summary>
  public static void Activate()
  {
    // Shown only to logged-out or guest players; a Facebook user who is logged in gets nothing.
    if (API.state == OnlineState.LOGGED_OUT || PlayerLocalData.LoginTypeProp == LoginType.GUEST)
    {
      instance.gameObject.SetActive(true);
      instance.FbContents.GetComponent<TweenScale>().PlayForward();
      instance.Transparent.GetComponent<TweenAlpha>().PlayForward();
    }

  }
  /// <summary>
  /// Activate when the button is clicked.
  /// </summary>
  /// <param name="button">It takes the button</param>
  public void OnButtonClick(GameObject button)
  {

    Debug.Log("button " + button.name);

    switch (button.name)
    {

      case "Login":


        if (API.IsInternetAvailable(true))
        {
          // Login is done by saving Facebook as the login type and reloading scene 0, not in
          // place.
          PlayerLocalData.LoginTypeProp = LoginType.FB;
          API.Disconnect(false);
          MachineLoading.Activate(true);
          Application.LoadLevelAsync(0);
        }
        break;
      default:
        break;
    }
    // Every button press, including Login, closes the popup.
    ReverseAnimation();
  }
  /// <summary>
  /// This is for Custom functionality of the inherited class
  /// </summary>
  public override void ReverseAnimation()
  {
    FbContents.GetComponent<TweenScale>().PlayReverse();
    Transparent.GetComponent<TweenAlpha>().PlayReverse();
    Invoke("DelayForDeactive", 0.7f);
  }

  /// <summary>
  ///  This is for Custom functionality of the inherited class
  /// </summary>
  public override void DelayForDeactive()
  {
    this.gameObject.SetActive(false);
  }

  private void FBLogin()
  {
    FacebookAPI.instance.Initialize(2, delegate(JsonObject response)
    {
      LoginResponse(response);
    });
  }
  private void LoginResponse(JsonObject response)
  {
    MachineLoading.Activate(false);
    if (response == null)
    {
      OnLoginError();
    }
    else if(response["message"].ToString() != "User is already logged in" && response["code"].ToString() != "500")
    {
      this.gameObject.SetActive(false);
    }
    else
    {
      OnLoginError();
    }
  }

  void OnDestroy()
  {
    instance = null;
  }
}
