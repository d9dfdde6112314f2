/*
 * Plays the super-win overlay, using the UltimateWin sound. The static ActiveWinAnim stops the
 * music, plays two sound effects, activates the root stored by Awake and keeps an optional
 * callback. Enabling this component shows the transparent background and starts the camera shake
 * after 0.3 seconds. DeactiveWin restarts the music and hides the background, then a coroutine
 * runs the callback after one second and, 0.7 seconds later, resets the shake and hides the root.
 */
using UnityEngine;
using System.Collections;
using Game.UI;
using System;

public class SuperWin : MonoBehaviour {
    public GameObject AnimRoot;
    CameraShake CameraShakeRef;
    static GameObject SuperWin_go;
    GameObject EffectTransparent_Bg;
    static private System.Action callBack;
    void Awake()
    {
        EffectTransparent_Bg = GameObject.Find("TransparentBgView");
		SuperWin_go = AnimRoot;
        CameraShakeRef = this.gameObject.GetComponent<CameraShake>();
        SuperWin_go.SetActive(false);
        
	}
    void OnEnable()
    {
        Invoke("CameraShake", 0.3f);
        EffectTransparent_Bg.SetActive(true);
    }

	public static void ActiveWinAnim(System.Action a = null)
    {
        Audiomanager.Audio._musicAudioSource.Stop();
        Audiomanager.Audio.PlaySfx(SFX.UltimateWin);
        Audiomanager.Audio.PlaySfx(SFX.FreeSpinBonusWin);
		SuperWin_go.SetActive(true);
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
            // The callback is cleared before it runs, so a callback that calls ActiveWinAnim again
            // keeps the new one it stored.
            System.Action a = callBack;
            callBack = null;
            a();
        }
        yield return new WaitForSeconds(0.7f);
        ResetCameraValues();
        SuperWin_go.SetActive(false);
    }

    void ResetCameraValues()
    {
        // The shake is primed while disabled, so the next enable shakes from 2 down at 0.8 per
        // second, about 2.5 seconds.
        CameraShakeRef.shake = 2f;
        CameraShakeRef.shakeAmount = 0.15f;
        CameraShakeRef.decreaseFactor = 0.8f;
        CameraShakeRef.enabled = false;
    }
    void OnDestroy()
    {
        // The static root is cleared only if it still belongs to this instance.
        if (SuperWin_go == AnimRoot)
            SuperWin_go = null;
    }
}
