using System.Collections;
using System.Collections.Generic;
using Game.SlotGame.Server;
using UnityEngine;

/// <summary>
/// Collectible progress screen showing how many of each big win the player has reached out of 10.
/// </summary>
public class CollectibleDialogBox : CrossHandler
{
  [SerializeField]
  public GameObject InfoScreen;

  [SerializeField]
  public GameObject CollectibleContents; //Its the big box inside the screen

  [SerializeField]
  public GameObject Transparent; // For the making the background Transparent

  [SerializeField]
  public GameObject RewardScreen;

  [SerializeField]
  public UILabel UltimateWinCount;

  [SerializeField]
  public UILabel MegaWinCount;

  [SerializeField]
  public UILabel BigWinCount;

  [SerializeField]
  public UILabel FiveOKWinCount;


  [SerializeField]
  public UILabel FourOKWinCount;

  private static GameObject CollectiblesDialogbox_go; //Its the lanscape screen game object

  /// <summary>
  /// using it for the time of game start.
  /// </summary>
  void Start()
  {
    CollectiblesDialogbox_go = this.gameObject;
    CollectiblesDialogbox_go.SetActive(false);
  }

  /// <summary>
  /// This activates the screen..
  /// </summary>
  public static void Activate()
  {
    //Make the Screen Work.
    CollectibleDialogBox dialogBox = CollectiblesDialogbox_go.GetComponent<CollectibleDialogBox>();
    // The object must be active before the tweens can play.
    CollectiblesDialogbox_go.SetActive(true);
    dialogBox.CollectibleContents.GetComponent<TweenScale>().PlayForward();
    dialogBox.Transparent.GetComponent<TweenAlpha>().PlayForward();
  }

  /// <summary>
  /// After five seconds hands screen sleep back to the system setting.
  /// </summary>
  IEnumerator GoOnSleep()
  {
    yield return new WaitForSeconds(5.0f);
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
  }
  /// <summary>
  /// This is for Custom functionality of the inherited class.
  /// </summary>
  public override void ReverseAnimation()
  {
    CollectibleContents.GetComponent<TweenScale>().PlayReverse();
    Transparent.GetComponent<TweenAlpha>().PlayReverse();
    // Delay matches the reverse tween length so the object is hidden only after the close
    // animation.
    Invoke("DelayForDeactive", 0.7f);
  }

  /// <summary>
  /// This is for Custom functionality of the inherited class
  /// </summary>
  public override void DelayForDeactive()
  {
    // The info panel is reset too, so the next open starts on the rewards view.
    this.gameObject.SetActive(false);
    InfoScreen.SetActive(false);
    RewardScreen.SetActive(true);
  }

  /// <summary>
  /// Use this for enabi=ling the info if in case the button is clicked
  /// </summary>
  public void InfoButton()
  {
    InfoScreen.SetActive(true);
    RewardScreen.SetActive(false);
  }

  /// <summary>
  /// Use this for removing info if in case the button is clicked
  /// </summary>
  public void DeactiveInfoScreen()
  {
    InfoScreen.SetActive(false);
    CollectibleContents.SetActive(true);
    RewardScreen.SetActive(true);
  }

  /// <summary>
  /// Counts are refreshed on every open; celebrationCount needs at least five entries, ordered
  /// ultimate, mega, big, five of a kind, four of a kind.
  /// </summary>
  void OnEnable()
  {
    UltimateWinCount.text = EconomyManager.celebrationCount[0].ToString() + "/10";
    MegaWinCount.text = EconomyManager.celebrationCount[1].ToString() + "/10";
    BigWinCount.text = EconomyManager.celebrationCount[2].ToString() + "/10";
    FiveOKWinCount.text = EconomyManager.celebrationCount[3].ToString() + "/10";
    FourOKWinCount.text = EconomyManager.celebrationCount[4].ToString() + "/10";
  }
}
