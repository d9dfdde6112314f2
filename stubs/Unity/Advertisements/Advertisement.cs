// Stand-in for Unity Ads' Advertisement: keeps the game id and test mode it is initialised with.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static string gameId { get; private set; }
		public static bool testMode { get; private set; }

		public static void Initialize(string appId, bool testMode)
		{
			gameId = appId;
			Advertisement.testMode = testMode;
			isInitialized = true;
		}
	}
}
