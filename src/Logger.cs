using UnityEngine;

/// <summary>
/// Debug log that only writes while Constants.IS_DEBUG_MODE is on.
/// </summary>
public static class Logger
{
	public static void UnityLog(string message)
	{
		if (Constants.IS_DEBUG_MODE)
		{
			Debug.Log(message);
		}
	}
}
