using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes and for objects that may be inactive, and lets the screen
/// sleep again a while after downloads end. It is created on first use when no scene object
/// carries it, and survives scene loads.
/// </summary>
public class CoroutineStarter : MonoBehaviour
{
	private static CoroutineStarter starter;

	private static Coroutine sleepRoutine;

	public static CoroutineStarter Instance
	{
		get
		{
			if (starter == null)
			{
				GameObject go = new GameObject("CoroutineStarter");
				DontDestroyOnLoad(go);
				starter = go.AddComponent<CoroutineStarter>();
			}
			return starter;
		}
	}

	void Awake()
	{
		starter = this;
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
