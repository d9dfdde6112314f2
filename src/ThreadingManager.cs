using System;
using System.Collections;

/// <summary>
/// Runs work apart from its caller: the work starts on the next frame of the main loop, so a caller
/// that polls for its result (see SlotMachine.CheckMathProcessCompleted) meets it on a later frame,
/// as it would from a worker thread, and no engine call is made off the main loop.
/// </summary>
public static class ThreadingManager
{
	public static void RunAsync(Action action)
	{
		CoroutineStarter.Instance.StartCoroutine(NextFrame(action));
	}

	static IEnumerator NextFrame(Action action)
	{
		yield return null;
		action();
	}
}
