/// <summary>
/// Unity Ads settings of the video ads.
/// </summary>
public static class vg_interstitial
{
	public static string unityAdsid = "YOUR_UNITY_ADS_GAME_ID";
}
