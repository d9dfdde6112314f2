/*
 * Parses a slot machine description (id, name, type, player limits and machine number) from a JSON
 * string into plain properties. It does not check that min_players is at most max_players.
 */
using SimpleJson;

	namespace Game.SlotGame.Server
	{
		public class MachineData
		{
			private string id;
			private string name;
			private string machine_type;
			private int min_players;
			private int max_players;
			private int machine_number;
			
			public MachineData(string jsonData)
			{
				JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );
				
				id = APIDataParser.ParseString( jsonObj["id"] );
				name = APIDataParser.ParseString( jsonObj["name"] );
				machine_type = APIDataParser.ParseString( jsonObj["machine_type"] );
				min_players = APIDataParser.ParseInt( jsonObj["min_players"] );
				max_players = APIDataParser.ParseInt( jsonObj["max_players"] );
				machine_number = APIDataParser.ParseInt( jsonObj["machine_number"] );
			}
			
			public string Id {
				get {
					return id;
				}
				set {
					id = value;
				}
			}
			
			public string Name {
				get {
					return name;
				}
				set {
					name = value;
				}
			}
			
			public string Machine_type {
				get {
					return machine_type;
				}
				set {
					machine_type = value;
				}
			}
			
			public int Min_players {
				get {
					return min_players;
				}
				set {
					min_players = value;
				}
			}
			
			public int Max_players {
				get {
					return max_players;
				}
				set {
					max_players = value;
				}
			}
			
			public int Machine_number {
				get {
					return machine_number;
				}
				set {
					machine_number = value;
				}
			}
			


		}
	}
