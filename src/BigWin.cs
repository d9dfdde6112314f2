/*
 * Plays a big-win overlay. The static ActiveWinAnim stops the music, plays two sound effects,
 * activates the animation root that an instance stored in a static field during Awake, and keeps
 * an optional callback. Enabling this component shows the transparent background and turns camera
 * shake on 0.3 seconds later. DeactiveWin restarts the music and hides the background, then a
 * coroutine runs the callback after one second and hides the root 0.7 seconds after that.
 */
using UnityEngine;
using System.Collections;
using Game.UI;
using System;

public class BigWin : MonoBehaviour {
    public GameObject AnimRoot;
    CameraShake CameraShakeRef;
    static GameObject BigWin_go;
    GameObject EffectTransparent_Bg;
    static private System.Action callBack;


    void Awake()
    {
        EffectTransparent_Bg = GameObject.Find("TransparentBgView");
		BigWin_go = AnimRoot;
        CameraShakeRef = this.gameObject.GetComponent<CameraShake>();
        BigWin_go.SetActive(false);
        
	}
    void OnEnable()
    {
        Invoke("CameraShake", 0.3f);
        EffectTransparent_Bg.SetActive(true);
    }

	public static void ActiveWinAnim(System.Action a = null)
    {
        Audiomanager.Audio._musicAudioSource.Stop();
        Audiomanager.Audio.PlaySfx(SFX.BigWin);
        Audiomanager.Audio.PlaySfx(SFX.FreeSpinBonusWin);
		BigWin_go.SetActive(true);
        callBack = a;
    }

	public void DeactiveWin(){

        Audiomanager.Audio._musicAudioSource.Play();
        EffectTransparent_Bg.SetActive(false);

        StartCoroutine(ResetWinEffect());

	}

    void CameraShake()
    {
        CameraShakeRef.enabled = true;
    }

    IEnumerator ResetWinEffect()
    {
        yield return new WaitForSeconds(1f);
        if (callBack != null)
        {
            // The callback is cleared before it runs, so if the callback calls ActiveWinAnim
            // again, the new callback it stores is not wiped.
            System.Action a = callBack;
            callBack = null;
            a();
        }
        yield return new WaitForSeconds(0.7f);
        ResetCameraValues();
        BigWin_go.SetActive(false);
    }

    void ResetCameraValues()
    {
        // Shake is primed here while the component is disabled, so the next enable starts a shake
        // of 2 that falls by 0.8 per second and lasts about 2.5 seconds.
        CameraShakeRef.shake = 2f;
        CameraShakeRef.shakeAmount = 0.15f;
        CameraShakeRef.decreaseFactor = 0.8f;
        CameraShakeRef.enabled = false;
    }
    void OnDestroy()
    {
        // The static root is cleared only if it still belongs to this instance, so a newer
        // instance whose Awake already replaced it keeps working.
        if (BigWin_go == AnimRoot)
            BigWin_go = null;
    }
}
