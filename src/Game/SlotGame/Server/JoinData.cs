/*
 * Parses a join-machine payload into tournament timing, name, level text, and the player's points
 * against the points required.
 */
using System;
using SimpleJson;
using UnityEngine;

namespace Game.SlotGame.Server
{
	public class JoinData
	{

		private int playerPoints;
		private int pointsRequired;
		private TimeSpan startsIn;
		private TimeSpan endsIn;
		private string tournamentName;
		private string levelDesc;

		public JoinData(string jsonData)
		{
			JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );
			
			// Server values are seconds. For example, startsIn 90 becomes a TimeSpan of 00:01:30.
			StartsIn = TimeSpan.FromSeconds(APIDataParser.ParseLong( jsonObj["startsIn"] ));
			EndsIn = TimeSpan.FromSeconds(APIDataParser.ParseLong( jsonObj["endsIn"] ));
			
			// The tournament name comes from "machineName", and the level is kept as text from
			// "level".
			TournamentName = APIDataParser.ParseString( jsonObj["machineName"] ); 
			LevelDesc = APIDataParser.ParseString( jsonObj["level"] ); 
			
			PlayerPoints = APIDataParser.ParseInt( jsonObj["playerPoints"] ) ;
			PointsRequired = APIDataParser.ParseInt( jsonObj["pointsRequired"] );
			
				
		}

		public int PlayerPoints {
			get {
				return playerPoints;
			}
			set {
				playerPoints = value;
			}
		}

		public int PointsRequired {
			get {
				return pointsRequired;
			}
			set {
				pointsRequired = value;
			}
		}

		public TimeSpan StartsIn {
			get {
				return startsIn;
			}
			set {
				startsIn = value;
			}
		}

		public TimeSpan EndsIn {
			get {
				return endsIn;
			}
			set {
				endsIn = value;
			}
		}

		public string TournamentName {
			get {
				return tournamentName;
			}
			set {
				tournamentName = value;
			}
		}

		public string LevelDesc {
			get {
				return levelDesc;
			}
			set {
				levelDesc = value;
			}
		}
	}
}
