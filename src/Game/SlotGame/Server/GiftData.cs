/*
 * Parses one gift record from JSON and downloads the sender's picture into every UITexture
 * registered through Texture. The download is started from the constructor on API.instance when
 * image_url is non-empty. Amount and Online are not filled from the JSON and hold their defaults
 * until their setters are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Game.SlotGame.Server
{
	public class GiftData
	{
		public const string COINS_GIFT = "coins";
		public const string FREE_SPINS_GIFT = "freespins";
		
		private string id;
		private string full_name;
		private string gift_type;
		private string image_url;
		private int amount;
		private string loginToken;
		private bool confirmed;
		private int level;
		private bool online;

		private List<UITexture> texture;
		
		public GiftData(string jsonData)
		{
			JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );
			
			id = APIDataParser.ParseString( jsonObj["id"] );
			full_name = APIDataParser.ParseString( jsonObj["full_name"] );
			loginToken = APIDataParser.ParseString( jsonObj["user_login_token"] );
			gift_type = APIDataParser.ParseString( jsonObj["gift_type"] );
			
			image_url = APIDataParser.ParseString( jsonObj["image_url"] );
			
			// Boolean.Parse throws unless "confirmed" reads true or false in any case.
			confirmed = Boolean.Parse( APIDataParser.ParseString( jsonObj["confirmed"] ) );
			
			texture = new List<UITexture>();
			if(image_url != null && image_url.Length > 0)
				API.instance.StartCoroutine(WaitAndLoadImage());
		}

		public string Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public string Full_name {
			get {
				return full_name;
			}
			set {
				full_name = value;
			}
		}

		public string Gift_type {
			get {
				return gift_type;
			}
			set {
				gift_type = value;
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

		public int Amount {
			get {
				return amount;
			}
			set {
				amount = value;
			}
		}

		public string LoginToken {
			get {
				return loginToken;
			}
			set {
				loginToken = value;
			}
		}
		
		public bool Online {
			get {
				return online;
			}
			set {
				online = value;
			}
		}
		
		/// <summary>
		/// Appends a target; the image is assigned to all registered targets when the download
		/// ends.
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
				
				// On error the coroutine stops and the targets keep what they had.
				if(www.error != null){
					yield break;
				}
				
				if(texture!=null){
					foreach(UITexture tex in texture){
						tex.mainTexture = www.texture;
					}
				}
			}





	}
}
