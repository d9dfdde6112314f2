using System;
using System.Collections.Generic;
using Facebook;
using Game.SlotGame.Server.Exceptions;
using SimpleJson;
using UnityEngine;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Facebook player's social calls: the login with the Facebook session, the friends list over the
	/// game server, and the gifts over the HTTP API. Failures answer an empty list or false, so the
	/// dialogs can always close their loading state.
	/// </summary>
	public static class SocialAPI
	{
		/// <summary>
		/// Logs the Facebook user in to the game server; callBack gets the enter reply, or null when
		/// the login failed. from says which screen asked (1 splash, 2 login popup, 5 and 10 the
		/// reconnect popups).
		/// </summary>
		public static void DownloadUserFBData(Action<JsonObject> callBack, int from)
		{
			Logger.UnityLog("Facebook login from " + from + " : " + FB.UserId);
			PlayerLocalData.Fb_id = FB.UserId;
			API.Request(APIRoutes.RE_CONNECT, callBack);
		}

		public static void DownloadFriendsList(string loginToken, Action<List<FriendRequestData>> callBack)
		{
			JsonObject body = new JsonObject();
			body.Add("login_token", loginToken);
			API.Request(APIRoutes.RE_MYFRIEND, reply =>
			{
				List<FriendRequestData> friends = new List<FriendRequestData>();
				try
				{
					if (reply != null && reply.ContainsKey("friends"))
					{
						foreach (object friend in (JsonArray)reply["friends"])
						{
							friends.Add(new FriendRequestData(friend.ToString()));
						}
					}
				}
				catch (Exception ex)
				{
					SlotExceptionHandler.Handle(ex, "SocialAPI DownloadFriendsList", reply.ToString(), true);
				}

				if (callBack != null)
				{
					callBack(friends);
				}
			}, body);
		}

		public static void DownloadGiftsReceived(string loginToken, Action<List<GiftData>> callBack)
		{
			if (!API.IsInternetAvailable(false))
			{
				if (callBack != null)
					callBack(new List<GiftData>());
				return;
			}

			HTTP.Request httpRequest = new HTTP.Request("get",
				Constants.API_END_POINT + "/users/" + loginToken + "/gifts.json?token=" + Constants.API_ACCESS_TOKEN);

			httpRequest.Send((request) =>
			{
				List<GiftData> gifts = new List<GiftData>();
				try
				{
					JSONObject j = new JSONObject(request.response.Text);
					Logger.UnityLog("Gifts Received : " + request.response.Text);
					for (int i = 0; i < j.Count; i++)
					{
						gifts.Add(new GiftData(j[i].ToString()));
					}
				}
				catch (Exception ex)
				{
					SlotExceptionHandler.Handle(ex, "SocialAPI DownloadGiftsReceived", ResponseText(request), true);
				}

				if (callBack != null)
					callBack(gifts);
			});
		}

		/// <summary>
		/// Marks a received gift as taken; callBack says whether the server accepted it.
		/// </summary>
		public static void CollectGift(string giftId, Action<bool> callBack)
		{
			if (!API.IsInternetAvailable(false))
			{
				if (callBack != null)
					callBack(false);
				return;
			}

			WWWForm form = new WWWForm();
			form.AddField("gift[confirmed]", "true");
			HTTP.Request httpRequest = new HTTP.Request("put",
				Constants.API_END_POINT + "/gifts/" + giftId + ".json?token=" + Constants.API_ACCESS_TOKEN, form);

			httpRequest.Send((request) =>
			{
				bool success = false;
				try
				{
					JsonObject j = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(request.response.Text);
					Logger.UnityLog("CollectGift : " + request.response.Text);
					success = bool.Parse(j["success"].ToString());
				}
				catch (Exception ex)
				{
					SlotExceptionHandler.Handle(ex, "SocialAPI CollectGift", ResponseText(request), true);
				}

				if (callBack != null)
					callBack(success);
			});
		}

		/// <summary>
		/// Sends a gift ("coins" or "freespins"). callBack gets (success, receivedFromServer): a
		/// refusal by the server, such as a gift already sent today, is (false, true); no answer at
		/// all is (false, false).
		/// </summary>
		public static void SendGift(string fromLoginToken, string toLoginToken, string giftType, Action<bool, bool> callBack)
		{
			if (!API.IsInternetAvailable(false))
			{
				if (callBack != null)
					callBack(false, false);
				return;
			}

			WWWForm form = new WWWForm();
			form.AddField("gift[sender_token]", fromLoginToken);
			form.AddField("gift[receiver_token]", toLoginToken);
			form.AddField("gift[gift_type]", giftType);
			HTTP.Request httpRequest = new HTTP.Request("post",
				Constants.API_END_POINT + "/gifts.json?token=" + Constants.API_ACCESS_TOKEN, form);

			httpRequest.Send((request) =>
			{
				bool success = false;
				bool receivedFromServer = false;
				try
				{
					JsonObject j = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(request.response.Text);
					Logger.UnityLog("SendGift : " + request.response.Text);
					success = bool.Parse(j["success"].ToString());
					receivedFromServer = true;
				}
				catch (Exception ex)
				{
					SlotExceptionHandler.Handle(ex, "SocialAPI SendGift", ResponseText(request), true);
				}

				if (callBack != null)
					callBack(success, receivedFromServer);
			});
		}

		private static string ResponseText(HTTP.Request request)
		{
			if (request != null && request.response != null)
				return request.response.Text;
			return "null : may be timed out";
		}
	}
}
