using System;
using System.Threading;

/// <summary>
/// Runs work off the main loop. The work hands its result back through state that a coroutine on
/// the main loop polls (see SlotMachine.CheckMathProcessCompleted), so no engine call is made from
/// the worker thread by this class.
/// </summary>
public static class ThreadingManager
{
	public static void RunAsync(Action action)
	{
		ThreadPool.QueueUserWorkItem(state => action());
	}
}
