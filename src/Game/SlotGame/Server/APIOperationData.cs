namespace Game.SlotGame.Server
{
	/// <summary>
	/// One server event waiting for the event processor: the route it came from, its payload (a reply
	/// JsonObject, an error text, or null when a login failed) and what to do with it.
	/// </summary>
	public class APIOperationData
	{
		private string route;
		private object data;
		private Operations operation;

		public APIOperationData(string route, object data, Operations operation)
		{
			this.route = route;
			this.data = data;
			this.operation = operation;
		}

		public string Route
		{
			get { return route; }
		}

		public object Data
		{
			get { return data; }
		}

		public Operations Operation
		{
			get { return operation; }
		}
	}
}
