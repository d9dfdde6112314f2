using pomeloUnityClient;
using SimpleJson;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Listens to the pushes of the connector client once the login has entered; each push becomes an
	/// operation for the event processor, like a request reply.
	/// </summary>
	public static class APIBroadcastsHandler
	{
		public static void RegisterBroadcasts()
		{
			PomeloClient client = API.POMELO_CLIENT;
			if (client == null)
				return;

			Register(client, APIRoutes.ON_MULTIPLE_LOGIN, Operations.OP_MULTIPLE_LOGIN);
			Register(client, APIRoutes.ON_LB_UPDATE, Operations.OP_LB_UPDATE);
			Register(client, APIRoutes.ON_GAME_OVER, Operations.OP_GAME_OVER);
			Register(client, APIRoutes.ON_BROADCAST_RE, Operations.OP_BROADCAST_RE);
			Register(client, APIRoutes.ON_GAME_STARTED, Operations.OP_GAME_STARTED);
			Register(client, APIRoutes.ON_JACKPOT, Operations.OP_JACKPOT);
			Register(client, APIRoutes.ON_JACKPOT_WINNER, Operations.OP_JACKPOT_WINNER);
			Register(client, APIRoutes.ON_SERVER_MAINTAINENCE, Operations.OP_SERVER_MAINTENANCE);
			Register(client, APIRoutes.ON_SERVER_CLOSED, Operations.OP_SERVER_CLOSED);
			Register(client, APIRoutes.ON_CALCULATION_TIME, Operations.OP_CALCULATION_TIME);

			// The socket closing is checked against the current client, since the game also closes
			// clients itself.
			client.on("disconnect", data =>
			{
				EventProcessor.instance.QueueEvent(op => API.ConnectionLost(client), new APIOperationData("disconnect", data, Operations.OP_CALLBACK));
			});
		}

		private static void Register(PomeloClient client, string route, Operations operation)
		{
			client.on(route, data =>
			{
				// Pushes of a client that is no longer the current one are stale.
				if (client != API.POMELO_CLIENT)
					return;
				var op = new APIOperationData(route, data, operation);
				EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
			});
		}
	}
}
