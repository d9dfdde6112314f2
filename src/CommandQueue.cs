using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game's UI actions one after another. Each action gets a continuation and the next
/// action starts only after that continuation is called, so a dialog holds the queue until it
/// hands control back. Higher priorities run first; equal priorities keep the order they were
/// added in.
/// </summary>
public static class CommandQueue
{
	/// <summary>
	/// One queued action with the seconds to wait before it runs.
	/// </summary>
	public class Command
	{
		public Action<Action> action;
		public float delay;
		public int priority;
	}

	public static List<Command> queue = new List<Command>();

	/// <summary>
	/// True while StartExecution is working through the queue, including the time spent waiting
	/// for an action's continuation.
	/// </summary>
	public static bool isRunning;

	static int runCount;

	public static void AddAction(Action<Action> action, float delay = 0, int priority = 0)
	{
		int index = queue.Count;
		while (index > 0 && queue[index - 1].priority < priority)
		{
			index--;
		}
		queue.Insert(index, new Command { action = action, delay = delay, priority = priority });
	}

	public static void AddAction(Action<Action> action, float delay, CommandType type)
	{
		AddAction(action, delay, (int)type);
	}

	/// <summary>
	/// Coroutine that empties the queue. A call while the queue is already running ends at once;
	/// the running one picks up whatever was added meanwhile.
	/// </summary>
	public static IEnumerator StartExecution()
	{
		if (isRunning)
			yield break;

		isRunning = true;
		int run = ++runCount;
		while (isRunning && run == runCount && queue.Count > 0)
		{
			Command command = queue[0];
			queue.RemoveAt(0);

			if (command.delay > 0)
				yield return new WaitForSeconds(command.delay);

			bool done = false;
			command.action(() => done = true);

			// ResetStatics clears isRunning when a machine is left, which ends this run, also when
			// a new run has started since.
			while (!done && isRunning && run == runCount)
				yield return null;
		}
		if (run == runCount)
			isRunning = false;
	}
}
