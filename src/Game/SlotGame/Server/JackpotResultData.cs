/*
 * Parses one jackpot result and marks whether the local player won. It does this by comparing
 * winner_token with the login token of ProfileManager.MyProfile. The winner's picture is fetched
 * only once a target is assigned through Tex.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

namespace Game.SlotGame.Server
{
	public class JackpotResultData {

		private long prize;
		private int id;
		private string playerName;
		private string type;
		private string imageUrl;
		private bool playerWon;
		
		private UITexture tex;

		public JackpotResultData(string jsonData)
		{
			JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );

			PlayerName = APIDataParser.ParseString( jsonObj["winner_name"] );
			prize = APIDataParser.ParseLong( jsonObj["amount"] );
			JackpotType = APIDataParser.ParseString( jsonObj["jackpot_type"] );
			ImageUrl = APIDataParser.ParseString( jsonObj["image_url"] );
			// Requires ProfileManager.MyProfile to be set; otherwise the constructor throws. A
			// null token on both sides also counts as a win.
			playerWon = ProfileManager.MyProfile.LoginToken == APIDataParser.ParseString(jsonObj["winner_token"]);
		}

		public long Prize { 
			get { 
				return prize; 
			} 
			set { 
				prize = value; 
			}
		}
	
		public int Id { 
			get { 
				return id; 
			} 
			set { 
				id = value; 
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
	
		public string JackpotType { 
			get { 
				return type; 
			} 
			set { 
				type = value; 
			}
		}
	
		public string ImageUrl { 
			get { 
				return imageUrl; 
			} 
			set { 
				imageUrl = value; 
			}
		}

		public bool PlayerWon { 
			get { 
				return playerWon; 
			} 
			set { 
				playerWon = value; 
			}
		}
		
		/// <summary>
		/// Each assignment starts another download. The coroutine reads tex when it finishes, so
		/// overlapping downloads all write to the most recently assigned texture.
		/// </summary>
		public UITexture Tex {
			set {
				tex = value;
				API.instance.StartCoroutine(WaitAndLoadImage());
			}
		}

		IEnumerator WaitAndLoadImage ()
		{
			yield return null;
			WWW www = new WWW(ImageUrl);
			yield return www;
			
			// On error the texture is left unchanged, but the request is still disposed.
			if(www.error == null){
				if(tex != null){
					tex.mainTexture = www.texture;
				}
			}
			www.Dispose();
		}
	}
}
