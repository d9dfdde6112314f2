/*
 * Shows the free-spin entry dialog through static Activate and Deactivate calls, using a
 * GameObject reference that Start stores before hiding the dialog. Enabling restarts the text
 * tweens and turns on coin-rain emission one second later. Deactivate stops emission, cancels the
 * timer loop and hides the object two seconds later. Each static call runs its callback at once,
 * not after the animation.
 */
using UnityEngine;
using System.Collections;

public class FreeSpinEntryDialogbox : MonoBehaviour {

    public ParticleSystem BackCoinRain_Partical;
    public ParticleSystem FrontCoinRain_Partical;
    public UITweener[] textTweens;

    /// <summary>
    /// Set in Start and cleared in OnDestroy; Activate and Deactivate require it to be set.
    /// </summary>
    private static GameObject FreeSpinEntryDialogbox_go;

    // Use this for initialization
    void Start () {
        
            FreeSpinEntryDialogbox_go = this.gameObject;

        FreeSpinEntryDialogbox_go.SetActive(false);
    }

    void OnEnable()
    {
        PlayTweenPositionAnim();
        Invoke("ActiveCoinParticle", 1.0f);
        foreach (UITweener item in textTweens)
        {
            
            // Rewinding before PlayForward makes every showing replay the text tweens from their
            // start.
            item.ResetToBeginning();
            item.PlayForward();
        }
    }

    IEnumerator GoOnSleep()
    {
        yield return new  WaitForSeconds(5.0f);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void PlayTweenPositionAnim()
    {
    }

    void ResetDustTextAlphaValue()
    {
    }

    /// <summary>
    /// These two reschedule each other every 0.7 seconds until ResetAlphaValue cancels both.
    /// </summary>
    void PlayReverseDustAlphaAnim()
    {
        Invoke("PlayForwardDustAlphaAnim", 0.7f);
    }

    void PlayForwardDustAlphaAnim()
    {
        Invoke("PlayReverseDustAlphaAnim", 0.7f);
    }

    public static void Activate(System.Action a = null)
    {
        Audiomanager.Audio.PlaySfx(SFX.Congrats);
        // SetActive(true) runs OnEnable before the delayed loop below is scheduled.
        FreeSpinEntryDialogbox_go.SetActive(true);
        FreeSpinEntryDialogbox fs = FreeSpinEntryDialogbox_go.GetComponent<FreeSpinEntryDialogbox>();
        fs.Invoke("PlayForwardDustAlphaAnim", 1.5f);
        if (a != null)
            a();
    }

    public static void Deactivate(System.Action a = null)
    {
        FreeSpinEntryDialogbox fs = FreeSpinEntryDialogbox_go.GetComponent<FreeSpinEntryDialogbox>();
        fs.DeactiveCoinParticle();
        fs.ResetAlphaValue();
        fs.Invoke("ResetDustTextAlphaValue", 1.0f);
        // Hiding waits 2 seconds, after the 1-second call above; the callback still runs
        // immediately.
        fs.Invoke("DelayForDeactive", 2.0f);
        if (a != null)
            a();
    }

    void DelayForDeactive()
    {
        ResetTextTweenPositions();
        FreeSpinEntryDialogbox_go.SetActive(false);
    }

    void ActiveCoinParticle()
    {
        BackCoinRain_Partical.enableEmission = true;
        FrontCoinRain_Partical.enableEmission = true;
    }

    void DeactiveCoinParticle()
    {
        BackCoinRain_Partical.enableEmission = false;
        FrontCoinRain_Partical.enableEmission = false;
    }

    void ResetAlphaValue()
    {
        // Both names are cancelled because either one may be the pending call at that moment.
        CancelInvoke("PlayForwardDustAlphaAnim");
        CancelInvoke("PlayReverseDustAlphaAnim");
    }

    void ResetTextTweenPositions()
    {
    }

    void OnDestroy()
    {
        FreeSpinEntryDialogbox_go = null;
    }

}
