/*
 * Plays the four-of-a-kind overlay without camera shake. The static ActiveWinAnim stops the music,
 * plays two sound effects, activates the root stored by Awake and keeps an optional callback.
 * DeactiveWin restarts the music, hides the background and starts a coroutine that runs the
 * callback and then hides the root.
 */
using UnityEngine;
using System.Collections;
using Game.UI;
using System;

public class FourOfKind : MonoBehaviour {
    public GameObject AnimRoot;
	
    static GameObject FourOfKind_go;
    GameObject EffectTransparent_Bg;
    static private System.Action callBack;
    void Awake()
    {
        EffectTransparent_Bg = GameObject.Find("TransparentBgView");
		FourOfKind_go = AnimRoot;
        FourOfKind_go.SetActive(false);
	}


    void OnEnable()
    {
        EffectTransparent_Bg.SetActive(true);
    }

	public static void ActiveWinAnim(System.Action a = null)
    {
        Audiomanager.Audio._musicAudioSource.Stop();
        Audiomanager.Audio.PlaySfx(SFX.FourOfKind);
        Audiomanager.Audio.PlaySfx(SFX.FreeSpinBonusWin);
		FourOfKind_go.SetActive(true);
        callBack = a;
    }

	public void DeactiveWin(){

        Audiomanager.Audio._musicAudioSource.Play();
        EffectTransparent_Bg.SetActive(false);

        StartCoroutine(ResetWinEffect());
	}

    IEnumerator ResetWinEffect()
    {
        // One second passes between dismissal and the callback, and 0.7 seconds more before the
        // root hides, so 1.7 seconds in all.
        yield return new WaitForSeconds(1f);
        if (callBack != null)
        {
            System.Action a = callBack;
            callBack = null;
            a();
        }
        yield return new WaitForSeconds(0.7f);
        FourOfKind_go.SetActive(false);
    }
    void OnDestroy()
    {
        // The root is cleared only if no newer instance has replaced it.
        if (FourOfKind_go == AnimRoot)
            FourOfKind_go = null;
    }
}
