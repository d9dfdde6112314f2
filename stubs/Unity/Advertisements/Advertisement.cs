// Stand-in for Unity Ads' Advertisement: initialising it does nothing.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Initialize(string appId, bool testMode)
		{
		}
	}
}
