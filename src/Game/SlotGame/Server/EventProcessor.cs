using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Runs queued server events on the main loop, in the order they came, once per frame.
	/// </summary>
	public class EventProcessor : MonoBehaviour
	{
		private readonly Queue<KeyValuePair<Action<APIOperationData>, APIOperationData>> events = new Queue<KeyValuePair<Action<APIOperationData>, APIOperationData>>();

		public static EventProcessor instance;

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Safe from any thread; the action runs in the next Update.
		/// </summary>
		public void QueueEvent(Action<APIOperationData> action, APIOperationData data)
		{
			lock (events)
			{
				events.Enqueue(new KeyValuePair<Action<APIOperationData>, APIOperationData>(action, data));
			}
		}

		void Update()
		{
			List<KeyValuePair<Action<APIOperationData>, APIOperationData>> ready;
			lock (events)
			{
				ready = new List<KeyValuePair<Action<APIOperationData>, APIOperationData>>(events);
				events.Clear();
			}

			foreach (var item in ready)
			{
				try
				{
					item.Key(item.Value);
				}
				catch (Exception e)
				{
					// A failing report is only logged, so reporting can never loop.
					if (item.Value != null && item.Value.Operation == Operations.OP_REPORT_SERVER)
						Debug.LogException(e);
					else
						Exceptions.SlotExceptionHandler.Handle(e, "EventProcessor", item.Value != null ? item.Value.Route : string.Empty, true);
				}
			}
		}
	}
}
