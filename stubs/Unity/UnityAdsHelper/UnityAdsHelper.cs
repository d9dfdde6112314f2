// Stand-in for the Unity Ads helper script: every ad plays to the end, and the finished callback runs on the main loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityAdsHelper
{
	/// <summary>The placements shown, in order.</summary>
	public static readonly List<string> Shown = new List<string>();

	public static void ShowAd(string placement, Action onFinished)
	{
		Shown.Add(placement);
		EngineHost.Post(() => { if (onFinished != null) onFinished(); });
	}
}
