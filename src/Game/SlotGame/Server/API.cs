using System;
using System.Collections.Generic;
using Facebook;
using Game.SlotGame.Server.Exceptions;
using pomeloUnityClient;
using SimpleJson;
using UnityEngine;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Owns the pomelo connection: the gate request, the connector client that APIResponseHandler puts
	/// in its place, the login state and the callbacks that wait for replies. The component sits on
	/// the DontDestroyOnLoad object, so instance stays null until the splash screen has created it.
	/// </summary>
	public class API : MonoBehaviour
	{
		public static API instance;

		public static OnlineState state = OnlineState.LOGGED_OUT;

		public static PomeloClient POMELO_CLIENT;

		/// <summary>
		/// Gate and join requests still waiting for their reply; LoadingIcon spins while it is above
		/// zero, and APIResponseHandler releases one per reply.
		/// </summary>
		public static int RequestsCount;

		/// <summary>
		/// Body keys for the positional arguments of a request, by route.
		/// </summary>
		static readonly Dictionary<string, string[]> argumentKeys = new Dictionary<string, string[]>
		{
			{ APIRoutes.RE_JOIN_MACHINE, new[] { "machineNumber" } },
			{ APIRoutes.RE_LEVEL_UPDATED, new[] { "machineNumber" } },
			{ APIRoutes.RE_SPIN_STATUS, new[] { "bet", "coins" } }
		};

		/// <summary>
		/// Replies of these routes become operations in APIResponseHandler, and APIOperations hands
		/// them to the waiting callback; any other reply goes to its callback at once.
		/// </summary>
		static readonly HashSet<string> operationRoutes = new HashSet<string>
		{
			APIRoutes.RE_CONNECT,
			APIRoutes.RE_JOIN_MACHINE,
			APIRoutes.RE_LEVEL_UPDATED,
			APIRoutes.RE_SPIN_STATUS,
			APIRoutes.RE_MYFRIEND,
			APIRoutes.RE_UPDATE_PROFILE
		};

		/// <summary>
		/// One entry per request sent, null when the requester gave no callback, so replies of one
		/// route meet their requests in order.
		/// </summary>
		static readonly Dictionary<string, Queue<Action<JsonObject>>> pendingCallbacks = new Dictionary<string, Queue<Action<JsonObject>>>();

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// With showPopUp, a missing connection also opens the no-internet notice.
		/// </summary>
		public static bool IsInternetAvailable(bool showPopUp = false)
		{
			bool available = Application.internetReachability != NetworkReachability.NotReachable;
			if (!available && showPopUp && GeneralPopUpSingle.instance != null)
			{
				GeneralPopUpSingle.ShowPopUp(PopUpConstants.NO_INTERNET);
			}
			return available;
		}

		public static void Request(string route, params object[] args)
		{
			Request(route, (Action<JsonObject>)null, args);
		}

		/// <summary>
		/// The gate route logs in: its body comes from the saved login type and the Facebook session,
		/// and other arguments are not sent. For other routes a single JsonObject argument is the body;
		/// otherwise the arguments are named by argumentKeys. Without a logged-in connection nothing is
		/// sent and the callback gets null.
		/// </summary>
		public static void Request(string route, Action<JsonObject> callBack, params object[] args)
		{
			if (route == APIRoutes.RE_CONNECT)
			{
				Connect(callBack);
				return;
			}

			if (POMELO_CLIENT == null || state != OnlineState.LOGGED_IN)
			{
				Logger.UnityLog("Not connected, request dropped : " + route);
				AnswerLater(route, callBack);
				return;
			}

			try
			{
				POMELO_CLIENT.request(route, BuildBody(route, args), reply => OnReply(route, reply));
			}
			catch (Exception e)
			{
				SlotExceptionHandler.Handle(e, "Request", route, true);
				AnswerLater(route, callBack);
				return;
			}

			AddCallback(route, callBack);
			if (route == APIRoutes.RE_JOIN_MACHINE)
			{
				RequestsCount++;
			}
		}

		/// <summary>
		/// Closes the connection and logs out; resetRequests also gives up the requests still
		/// counted, as after a timeout.
		/// </summary>
		public static void Disconnect(bool resetRequests)
		{
			CloseClient();
			state = OnlineState.LOGGED_OUT;
			pendingCallbacks.Clear();
			if (resetRequests)
			{
				RequestsCount = 0;
			}
		}

		/// <summary>
		/// Hands a reply to the oldest callback waiting on its route.
		/// </summary>
		public static void InvokeCallback(string route, JsonObject data)
		{
			Queue<Action<JsonObject>> callbacks;
			if (pendingCallbacks.TryGetValue(route, out callbacks) && callbacks.Count > 0)
			{
				Action<JsonObject> callBack = callbacks.Dequeue();
				if (callBack != null)
				{
					callBack(data);
				}
			}
		}

		/// <summary>
		/// A login that ended without a connector: back to logged out, none of its requests still
		/// counted, and every login requester gets null.
		/// </summary>
		public static void LoginFailed()
		{
			CloseClient();
			state = OnlineState.LOGGED_OUT;
			RequestsCount = 0;
			Queue<Action<JsonObject>> callbacks;
			if (pendingCallbacks.TryGetValue(APIRoutes.RE_CONNECT, out callbacks))
			{
				// Counted first: a requester may start a new login from its callback.
				for (int waiting = callbacks.Count; waiting > 0; waiting--)
				{
					InvokeCallback(APIRoutes.RE_CONNECT, null);
				}
			}
		}

		/// <summary>
		/// The connector closed its socket. Only the current client counts, so a client the game
		/// closed itself raises nothing.
		/// </summary>
		public static void ConnectionLost(PomeloClient client)
		{
			if (client == null || client != POMELO_CLIENT)
			{
				return;
			}
			POMELO_CLIENT = null;
			state = OnlineState.LOGGED_OUT;
			pendingCallbacks.Clear();
			ServerEvents.TriggerConnectionBreak();
		}

		static void Connect(Action<JsonObject> callBack)
		{
			CloseClient();
			state = OnlineState.LOGGING_IN;
			AddCallback(APIRoutes.RE_CONNECT, callBack);
			RequestsCount++;
			try
			{
				PomeloClient gate = new PomeloClient(Constants.GATE_SERVER_URL + ":" + Constants.GATE_SERVER_PORT);
				POMELO_CLIENT = gate;
				gate.init();
				gate.request(APIRoutes.RE_CONNECT, GateBody(), reply => OnReply(APIRoutes.RE_CONNECT, reply));
			}
			catch (Exception e)
			{
				POMELO_CLIENT = null;
				SlotExceptionHandler.Handle(e, "Gate connection", APIRoutes.RE_CONNECT, true);
				if (RequestsCount > 0)
					RequestsCount--;
				var op = new APIOperationData(APIRoutes.RE_CONNECT, null, Operations.OP_LOGIN_SUCCESSFUL);
				EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
			}
		}

		static JsonObject GateBody()
		{
			bool facebook = PlayerLocalData.LoginTypeProp == LoginType.FB;
			JsonObject body = new JsonObject();
			body.Add("login_type", facebook ? "facebook" : "guest");
			body.Add("device_id", SystemInfo.deviceUniqueIdentifier);
			body.Add("fb_id", facebook && FB.UserId != null ? FB.UserId : "");
			body.Add("access_token", facebook && FB.AccessToken != null ? FB.AccessToken : "");
			return body;
		}

		static JsonObject BuildBody(string route, object[] args)
		{
			if (args != null && args.Length == 1 && args[0] is JsonObject)
			{
				return (JsonObject)args[0];
			}

			JsonObject body = new JsonObject();
			string[] keys;
			if (args != null && argumentKeys.TryGetValue(route, out keys))
			{
				for (int i = 0; i < args.Length && i < keys.Length; i++)
				{
					object value = args[i];
					if (value is Enum)
					{
						value = Convert.ToInt32(value);
					}
					body.Add(keys[i], value);
				}
			}
			return body;
		}

		/// <summary>
		/// Every reply carries its route before APIResponseHandler routes it.
		/// </summary>
		static void OnReply(string route, JsonObject reply)
		{
			if (reply == null)
			{
				reply = new JsonObject();
			}
			if (!reply.ContainsKey("route"))
			{
				reply.Add("route", route);
			}
			APIResponseHandler.Handler(reply);
			if (!operationRoutes.Contains(route))
			{
				InvokeCallback(route, reply);
			}
		}

		static void AddCallback(string route, Action<JsonObject> callBack)
		{
			Queue<Action<JsonObject>> callbacks;
			if (!pendingCallbacks.TryGetValue(route, out callbacks))
			{
				callbacks = new Queue<Action<JsonObject>>();
				pendingCallbacks.Add(route, callbacks);
			}
			callbacks.Enqueue(callBack);
		}

		/// <summary>
		/// A request that could not be sent answers null on the next pass of the event processor.
		/// </summary>
		static void AnswerLater(string route, Action<JsonObject> callBack)
		{
			if (callBack != null)
			{
				EventProcessor.instance.QueueEvent(op => callBack(null), new APIOperationData(route, null, Operations.OP_CALLBACK));
			}
		}

		static void CloseClient()
		{
			PomeloClient client = POMELO_CLIENT;
			POMELO_CLIENT = null;
			if (client != null)
			{
				try
				{
					client.disconnect();
				}
				catch (Exception e)
				{
					Logger.UnityLog("Disconnect : " + e.Message);
				}
			}
		}
	}
}
