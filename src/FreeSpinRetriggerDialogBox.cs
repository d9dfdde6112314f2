/*
 * Shows a free-spin retrigger dialog with the new spin count and hands control back to the game
 * controller when the player starts. Static Activate works through the GameObject and instance
 * cached in Start. StartTheGame fades the dialog out, and 1.5 seconds later it runs the stored
 * callback, sets the spin state to idle, calls FreeSpinner and hides the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Re trigger play free spin game 
/// </summary>
public class FreeSpinRetriggerDialogBox : MonoBehaviour {

    private static GameObject FreeSpinRetriggerDialogBox_go;

    public UILabel FreeSpinNoLabel;

    UITweener UITweenAlpha;

    private static FreeSpinRetriggerDialogBox instance;

    private System.Action callBack;
    // Use this for initialization
    void Start () {
        
        FreeSpinRetriggerDialogBox_go = this.gameObject;   
        // First UITweener on this object. StartTheGame uses it without a null check, so the dialog
        // needs one.
        UITweenAlpha=this.transform.GetComponent<UITweener>();
        instance = FreeSpinRetriggerDialogBox_go.GetComponent<FreeSpinRetriggerDialogBox>();
        FreeSpinRetriggerDialogBox_go.SetActive(false);
    }
    void OnEnable()
    {
        // The tween is still null on the first enable, which comes before Start caches it.
        if (UITweenAlpha != null)
        {
            UITweenAlpha.PlayForward();
        }
    }

    IEnumerator GoOnSleep()
    {
        yield return new WaitForSeconds(5.0f);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Activate the dialogbox
    /// </summary>
    ///<param name="freeSpinCount">free spin counts</param>
    ///<param name="callBack">call all delegate methods</param>
    public static void Activate(int freeSpinCount, System.Action callBack = null)
    {
        FreeSpinRetriggerDialogBox_go.SetActive(true);
        // Replaces any callback stored earlier.
        instance.callBack = callBack;
        instance.ShowLabel(freeSpinCount);
    }

    public void StartTheGame()
    {
        UITweenAlpha.PlayReverse();
        Invoke("DelayInDeactivation", 1.5f);
    }

    private void DelayInDeactivation()
    {
        // Runs the callback once and clears it, so a later Activate without a callback won't
        // repeat it; this happens before the spin state is reset to idle.
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }
        GameController.ControllerInstance.spinStates = SpinStatesTypes.Idle;
        GameController.ControllerInstance.FreeSpinner();
        this.gameObject.SetActive(false);
    }

    private void ShowLabel(int FreespinCount)
    {
        FreeSpinNoLabel.text = FreespinCount.ToString();

    }

    private void OnDestroy()
    {
        // Both statics are cleared so that no reference to the destroyed dialog remains.
        FreeSpinRetriggerDialogBox_go = null;
        instance = null;
    }
}
