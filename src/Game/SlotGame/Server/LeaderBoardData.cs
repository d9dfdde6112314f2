/*
 * Parses a tournament leaderboard snapshot. Player count, pot and machine number are read
 * directly. The "topThreeList", "remainingList" and "awards" arrays are re-read with JSONObject.
 * Each row element is re-serialized to a string and parsed again by LeaderBoardItem. The result is
 * exposed through read-only properties.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;


	namespace Game.SlotGame.Server
	{
		public class LeaderBoardData
		{
			private int players;
			private long prizePool;
			private int winLimit;
			private int machineNumber;
			private List<long> prizes;
			/// <summary>
			/// Rows outside the top three, kept in the order the server sends them.
			/// </summary>
			private List<LeaderBoardItem> neighbors;
			private List<LeaderBoardItem> topThree;
			
			public LeaderBoardData(string jsonData )
			{
				JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );
				
				//getting response
				players = APIDataParser.ParseInt( jsonObj["totalPlayers"] );
				prizePool = APIDataParser.ParseLong( jsonObj["pot"] );
				machineNumber = APIDataParser.ParseInt( jsonObj["machineNumber"] );
				
				//get top three players
				JSONObject jsonList = new JSONObject( jsonObj["topThreeList"].ToString() );
				int count = jsonList.Count;
				
				topThree = new List<LeaderBoardItem>();
				// An empty array yields an empty list, never null.
				if(count>0){
					for(int i=0;i<count;i++)
						topThree.Add(new LeaderBoardItem(jsonList[i].ToString()));
				}
				
				jsonList = new JSONObject( jsonObj["remainingList"].ToString() );
				count = jsonList.Count;
				//get other players you may need display fifth, sixth, seventy, and so on...
				neighbors = new List<LeaderBoardItem>();
				if(count>0){
					for(int i=0;i<count;i++)
						neighbors.Add(new LeaderBoardItem(jsonList[i].ToString()));
				}
				
				// Award amounts, kept in array order.
				jsonList = new JSONObject( jsonObj["awards"].ToString() );
				count = jsonList.Count;
				//getprizes;
				prizes = new List<long>();
				if(count>0){
					for(int i=0;i<count;i++)
						prizes.Add(APIDataParser.ParseLong(jsonList[i].ToString()));
				}
				
				// The winner count equals the number of awards. For example, awards [500,300,100]
				// give WinLimit 3 and Prizes[0] = 500.
				winLimit = count; //how many player to wins;

			}	
			
			public int Players {
				get {
					return players;
				}
			}
			
			public long PrizePool {
				get {
					return prizePool;
				}
			}
			
			public int WinLimit {
				get {
					return winLimit;
				}
			}
			
			public int MachineNumber {
				get {
					return machineNumber;
				}
			}
			
			public List<long> Prizes {
				get {
					return prizes;
				}
			}
			
			public List<LeaderBoardItem> Neighbors{
				get {
					return neighbors;
				}
			}
			
			public List<LeaderBoardItem> TopThree {
				get {
					return topThree;
				}
			}

		}
	}
