/*
 * Builds one friend entry from a JSON string and fetches its picture. The constructor parses the
 * name, image URL, token, level, and the online and gift flags. When the URL is non-empty, it
 * starts WaitAndLoadImage on API.instance. Every UITexture added through Texture before the
 * download completes receives the image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

	namespace Game.SlotGame.Server
	{
		public class FriendRequestData
		{
			private string friendname;
			private string login_token;
			private string image_url;
			private int level;
			private bool isOnline;
			private bool giftSent;
			/// <summary>
			/// Targets for the downloaded picture. They are filled only once, when the download
			/// finishes, so textures added later stay unchanged.
			/// </summary>
			private List<UITexture> texture;

			public FriendRequestData(string json)
			{
				JsonObject jsonData = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( json );
				
				Friendname = APIDataParser.ParseString( jsonData["full_name"] );
				Image_url = APIDataParser.ParseString( jsonData["image_url"] );
				
				login_token = APIDataParser.ParseString(jsonData["login_token"]);
			
				level = APIDataParser.ParseInt( jsonData["current_level"] );
				// Boolean.Parse accepts "true" or "false" in any case. It throws on null or any
				// other text, which makes the constructor fail when "online" or "gift_sent" holds
				// anything else.
				isOnline = Boolean.Parse( APIDataParser.ParseString( jsonData["online"] ) );
				giftSent = Boolean.Parse( APIDataParser.ParseString( jsonData["gift_sent"] ) );
				
				texture = new List<UITexture>();
				if(image_url != null && image_url.Length > 0)
					API.instance.StartCoroutine(WaitAndLoadImage());
			}

			public int Level {
				get {
					return level;
				}
				set {
					level = value;
				}
			}

			public bool IsOnline {
				get {
					return isOnline;
				}
				set {
					isOnline = value;
				}
			}

			public bool GiftSent {
				get {
					return giftSent;
				}
				set {
					giftSent = value;
				}
			}
			
			/// <summary>
			/// Write-only: each assignment appends another target; it does not replace earlier
			/// ones.
			/// </summary>
			public UITexture Texture {
				set {
					texture.Add (value);
				}
			}

			IEnumerator WaitAndLoadImage ()
			{
				yield return null;
				WWW www = new WWW(image_url);
				yield return www;
				
				// On a failed download the targets keep their current texture.
				if(www.error != null){
					www.Dispose();
					yield break;
				}
				
				if(texture!=null){
					foreach(UITexture tex in texture){
						tex.mainTexture = www.texture;
					}
				}
				www.Dispose();
			}

			public string Friendname {
				get {
					return friendname;
				}
				set {
					friendname = value;
				}
			}

			public string Image_url {
				get {
					return image_url;
				}
				set {
					image_url = value;
				}
			}

			public string Login_token {
				get {
					return login_token;
				}
				set {
					login_token = value;
				}
			}




		}
	}
