/*
 * One leaderboard row with its player's picture. Images are cached per player id in
 * TournamentHandler.downloadedImages. DownloadImage shows DefaultTexture first, then either the
 * cached image or a fresh download. Texture must be set before DownloadImage is called.
 */
using System.Collections;
using SimpleJson;
using UnityEngine;

	namespace Game.SlotGame.Server
	{
		public class LeaderBoardItem
		{
			private UITexture texture;
			
			/// <summary>
			/// Shared placeholder across all rows; it is applied only when both it and the row's
			/// texture are set.
			/// </summary>
			public static Texture DefaultTexture;
			
			private int points;
			private string id;
			private int rank;
			private string playerName;
			private string playerImage;

			public LeaderBoardItem(string jsonData)
			{
				JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );
				
				id = APIDataParser.ParseString( jsonObj["playerId"] );
				rank = APIDataParser.ParseInt( jsonObj["rank"] );
				points = APIDataParser.ParseInt( jsonObj["points"] );
				
				playerName = APIDataParser.ParseString( jsonObj["playerName"] );
				playerImage = APIDataParser.ParseString( jsonObj["playerImage"] );
				
				if(texture != null && DefaultTexture != null )
					texture.mainTexture = DefaultTexture;
			}
			
			/// <summary>
			/// First sets the placeholder, then uses the cached image for this Id if present.
			/// Otherwise it starts a download when playerImage is non-empty.
			/// </summary>
			public void DownloadImage()
			{
				if(texture != null && DefaultTexture != null )
					texture.mainTexture = DefaultTexture;
				
				// On a cache hit texture is used without a null check, so Texture must already be
				// assigned.
				if(TournamentHandler.downloadedImages.ContainsKey(Id))
					texture.mainTexture = TournamentHandler.downloadedImages[Id];
				else if(playerImage != null && playerImage.Length > 0 )	
					API.instance.StartCoroutine(WaitAndLoadImage());
			}

			IEnumerator WaitAndLoadImage ()
			{
				yield return null;
				WWW www = new WWW(playerImage);
				yield return www;
				
				if(www.error != null){
					yield break;
				}
				
				// The cache is filled only when a target texture exists. The first stored image
				// for an Id is kept; later downloads do not replace it.
				if(texture!=null){
					texture.mainTexture = www.texture;
					
					if(!TournamentHandler.downloadedImages.ContainsKey(Id))
						TournamentHandler.downloadedImages.Add(Id,www.texture);
				}
			}



			public UITexture Texture {
				get {
					return texture;
				}
				set {
					texture = value;
				}
			}
			
			public int Points {
				get {
					return points;
				}
				set {
					points = value;
				}
			}
			
			public string Id {
				get {
					return id;
				}
				set {
					id = value;
				}
			}
			
			public int Rank {
				get {
					return rank;
				}
				set {
					rank = value;
				}
			}

			public string PlayerName {
				get {
					return playerName;
				}
				set {
					playerName = value;
				}
			}

			public string PlayerImage {
				get {
					return playerImage;
				}
				set {
					playerImage = value;
				}
			}


		}
	}
