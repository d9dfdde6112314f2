// Stand-in for Unity Cloud Analytics: keeps custom events and transactions in memory; nothing leaves the process.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> CustomEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();
		public static readonly List<string> Transactions = new List<string>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			CustomEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName,
				eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
		}

		/// <summary>Recorded as "productId amount currency".</summary>
		public static void Transaction(string productId, decimal amount, string currency)
		{
			Transactions.Add(productId + " " + amount + " " + currency);
		}
	}
}
