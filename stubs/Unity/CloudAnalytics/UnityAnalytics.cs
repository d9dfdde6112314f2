// Stand-in for Unity Cloud Analytics: events and transactions go nowhere.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
		}

		public static void Transaction(string productId, decimal amount, string currency)
		{
		}
	}
}
