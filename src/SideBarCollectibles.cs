using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Side bar Collectibles.
/// Manipulate the UI when machine start up.
/// And also display the celebration count when the win meet.
/// </summary>
public class SideBarCollectibles : MonoBehaviour {
	/// <summary>
	/// The SideBar_go.
	/// </summary>
	static GameObject SideBar_go;
	/// <summary>
	/// The side bar.
	/// </summary>
	public TweenPosition SideBar;
	
    /// <summary>
    /// The collectibles win array.
    /// </summary>
    public TweenScale[] CollectiblesWinArray;
	
    /// <summary>
    /// The rays array.
    /// </summary>
    public GameObject[] RaysArray;

    /// <summary>
    /// The celebration count.
    /// </summary>
    public UILabel[] CelebrationCount;

    /// <summary>
    /// The CallBack Action.
    /// </summary>
    static Action callBack;

    /// <summary>
    /// Execute in the First frame.
    /// Set the the side-bar not to be active.
    /// </summary>
	void Start(){
		SideBar_go = gameObject;
		gameObject.SetActive (false);
	}

    /// <summary>
    /// Activate the sidebar Collectibles with retention.
    /// </summary>
    /// <param name="a">The Sidebar activated call-back.</param>
    public static void Activate(Action a = null) 
	{
        // The callback is stored in a static, so each call replaces the previous one, and a null
        // argument clears it.
        callBack = a;
		SideBar_go.SetActive (true);
		// The component is looked up on the cached object because Activate is static and has no
		// instance of its own.
		SideBarCollectibles s = SideBar_go.GetComponent<SideBarCollectibles> ();
		if (s != null) {
			s.PlaySideBarTween ();
		}
    }

    /// <summary>
    /// Slide the UI for the coiins.
    /// </summary>
    void PlaySideBarTween()
    {
        SideBar.PlayForward();
        // Index order is Ultimate 0, Mega 1, Big 2, FiveOfaKind 3, FourOfaKind 4; the tween, ray
        // and label arrays must be laid out in this order. Any other celebration value only slides
        // the bar in.
        switch (Model.Machine.SlotMachineBase.winCelebration)
        {
            case Model.Machine.WinCelebration.UltimateWin:
                CollectiblesWinArray[0].PlayForward();
                RaysArray[0].SetActive(true);
                AssignCelebrationCount(0);
                StartCoroutine(ShowCelebrationCount(EconomyManager.celebrationCount[0], 0));
                break;
            case Model.Machine.WinCelebration.MegaWin:
                CollectiblesWinArray[1].PlayForward();
				RaysArray[1].SetActive(true);
                AssignCelebrationCount(1);
                StartCoroutine(ShowCelebrationCount(EconomyManager.celebrationCount[1], 1));
                break;
            case Model.Machine.WinCelebration.BigWin:
                CollectiblesWinArray[2].PlayForward();
                RaysArray[2].SetActive(true);
                AssignCelebrationCount(2);
                StartCoroutine(ShowCelebrationCount(EconomyManager.celebrationCount[2], 2));
                break;
            case Model.Machine.WinCelebration.FiveOfaKind:
                CollectiblesWinArray[3].PlayForward();
                RaysArray[3].SetActive(true);
                AssignCelebrationCount(3);
                StartCoroutine(ShowCelebrationCount(EconomyManager.celebrationCount[3], 3));
                break;
            case Model.Machine.WinCelebration.FourOfaKind:
                CollectiblesWinArray[4].PlayForward();
                RaysArray[4].SetActive(true);
                AssignCelebrationCount(4);
                StartCoroutine(ShowCelebrationCount(EconomyManager.celebrationCount[4], 4));
                break;
        }
        // The callback runs right away, before the count coroutine finishes, and is never cleared
        // afterwards.
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// Assigns the remaining celebration counts .
    /// Currents the counts are set to 10.
    /// </summary>
    /// <param name="winIndex">Index of the win just counted.</param>
    void AssignCelebrationCount(int winIndex)
    {
        // The winning slot first shows its count minus one, and the coroutine then raises it to
        // the real value, so the number appears to tick up. Example: with a count of 3, the label
        // shows "2 / 10" and then "3 / 10".
        for (int count = 0; count < 5; count++)
        {
            if (winIndex == count)
                CelebrationCount[count].text = (EconomyManager.celebrationCount[count] - 1) + " / 10";
            else
                CelebrationCount[count].text = EconomyManager.celebrationCount[count] + " / 10";
        }
    }

    /// <summary>
    /// In IEnumerator: shows the celebration count after the Winning.
    /// Reverse the animation.
    /// Deactive all the raybackgrounds rotation on win.
    /// </summary>
    /// <returns>The celebration count.</returns>
    /// <param name="celebCount">Celeb count.</param>
    /// <param name="winIndex">Index of the win just counted.</param>
    IEnumerator ShowCelebrationCount(int celebCount, int winIndex)
    {
        yield return new WaitForSeconds(0.7f);
        CelebrationCount[winIndex].text = celebCount + " / 10";
        yield return new WaitForSeconds(1.0f);
        SideBar.PlayReverse();
        // Scales are reset to 1 and the tweens disabled, so a later activation starts from a clean
        // state. RaysArray must be at least as long as CollectiblesWinArray.
        for (int count = 0; count < CollectiblesWinArray.Length; count++)
        {
            CollectiblesWinArray[count].enabled = false;
            CollectiblesWinArray[count].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            RaysArray[count].SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);
        // The wait before deactivating lets the reverse slide finish; the timings add up to about
        // 2.2 s in all.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The static is cleared so Activate does not act on a destroyed object after a scene
        // change.
        SideBar_go = null;
    }
}
