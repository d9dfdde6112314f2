/*
 * Shows a rewarded video ad through UnityAdsHelper and runs the caller's action when it completes;
 * the handler enabled last is reachable through instance.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class VideoAdHandler : MonoBehaviour
{
    public static VideoAdHandler instance;
    private Action callBack;

    void OnEnable()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Advertisement.Initialize(vg_interstitial.unityAdsid, false);
    }

    public void ShowAdvertisement(Action cb)
    {
        // Each call replaces the stored action, so only the latest caller's action runs.
        callBack = cb;
        UnityAdsHelper.ShowAd("rewardedVideo", OnVideoCompleted);
    }
    private void OnVideoCompleted()
    {
        callBack();
    }
}
