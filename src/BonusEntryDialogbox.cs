/*
 * Runs the bonus-entry popup. Activate stops the machine sound, plays a congratulation effect,
 * shows the object and starts a timed loop. Deactivate stops the coin particles, cancels that loop
 * and hides the object two seconds later. Start caches and hides the object, and the static calls
 * rely on that cache. Delayed steps use Invoke by method name, so those strings must match the
 * method names exactly.
 */
using UnityEngine;
using System.Collections;

public class BonusEntryDialogbox : MonoBehaviour
{

    private static GameObject BonusEntryDialogbox_go;

    /// <summary>
    /// The back coin rain partical.
    /// </summary>
    public ParticleSystem BackCoinRain_Partical;
    /// <summary>
    /// The front coin rain partical.
    /// </summary>
    public ParticleSystem FrontCoinRain_Partical;
    public UITweener[] textTweens;
    
    // Use this for initialization
    private void Start()
    {
        BonusEntryDialogbox_go = gameObject;
        BonusEntryDialogbox_go.SetActive(false);
    }

    void OnEnable()
    {
        // On the first enable Unity calls OnEnable before Start, so the static field is still null
        // and the particles are not scheduled; later enables start coin emission after one second.
        if (BonusEntryDialogbox_go != null)
        {

            PlayTweenPositionAnim();
            Invoke("ActiveCoinParticle", 1f);

        }
        // The text tweens restart from their start values on every enable, including the first.
        foreach (UITweener tweener in textTweens)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    System.Collections.IEnumerator GoOnSleep()
    {
        yield return new WaitForSeconds(5f);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void PlayTweenPositionAnim()
    {

    }

    void ResetDustTextAlphaValue()
    {

    }
    void PlayReverseDustAlphaAnim()
    {

        // This method and PlayForwardDustAlphaAnim schedule each other every 0.6 seconds, a loop
        // that runs until ResetAlphaValue cancels both.
        Invoke("PlayForwardDustAlphaAnim", 0.6f);
    }

    void PlayForwardDustAlphaAnim()
    {

        Invoke("PlayReverseDustAlphaAnim", 0.6f);
    }

    public static void Activate(System.Action a = null)
    {
        SlotMachineFactory.StopSound(GameController.ControllerInstance.MachineType);
        Audiomanager.Audio.PlaySfx(SFX.Congrats);
        BonusEntryDialogbox_go.SetActive(true);
        BonusEntryDialogbox BED = BonusEntryDialogbox_go.GetComponent<BonusEntryDialogbox>();
        BED.Invoke("PlayForwardDustAlphaAnim", 1.5f);

        if (a != null)
            a();

    }
    /// <summary>
    /// Deactivates the BonusEntryDialogbox.
    /// Stops the coin particles and hides the dialog after a short delay.
    /// The optional delegate is invoked right away.
    /// </summary>
    public static void Deactivate(System.Action a = null)
    {

        BonusEntryDialogbox BED = BonusEntryDialogbox_go.GetComponent<BonusEntryDialogbox>();
        if (BED != null)
        {
            BED.DeactiveCoinParticle();

            BED.ResetAlphaValue();
            BED.Invoke("ResetDustTextAlphaValue", 1f);
            BED.Invoke("DelayForDeactive", 2f);


            if (a != null)
                a();

        }

    }

    /// <summary>
    /// Runs two seconds after Deactivate, one second after ResetDustTextAlphaValue.
    /// </summary>
    private void DelayForDeactive()
    {

        ResetTextTweenPositions();
        BonusEntryDialogbox_go.SetActive(false);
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
        CancelInvoke("PlayForwardDustAlphaAnim");
        CancelInvoke("PlayReverseDustAlphaAnim");

    }
    void ResetTextTweenPositions()
    {


    }
    void OnDestroy()
    {
        BonusEntryDialogbox_go = null;
    }
}
