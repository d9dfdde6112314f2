using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes and for objects that may be inactive, and lets the screen
/// sleep again a while after downloads end.
/// </summary>
public class CoroutineStarter : MonoBehaviour
{
	private static Coroutine sleepRoutine;

	public static CoroutineStarter Instance;

	void Awake()
	{
		Instance = this;
	}

	public static Coroutine RunStaticCoroutine(IEnumerator routine)
	{
		return Instance.StartCoroutine(routine);
	}

	/// <summary>
	/// The screen may sleep again 5 seconds from now, unless StopSleep comes first.
	/// </summary>
	public static void StartSleep()
	{
		StopSleep();
		sleepRoutine = Instance.StartCoroutine(GoOnSleep());
	}

	/// <summary>
	/// Cancels a pending StartSleep; the caller keeps the screen awake.
	/// </summary>
	public static void StopSleep()
	{
		if (sleepRoutine != null)
		{
			Instance.StopCoroutine(sleepRoutine);
			sleepRoutine = null;
		}
	}

	static IEnumerator GoOnSleep()
	{
		yield return new WaitForSeconds(5);
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		sleepRoutine = null;
	}
}
