// Stand-in for the game's server: Facebook friends and gifts between players.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace SlotGameServer
{
	public partial class SlotServer
	{
		/// <summary>A player may send each friend one gift in this time.</summary>
		public TimeSpan GiftInterval = TimeSpan.FromHours(24);

		/// <summary>
		/// Facebook's friend graph is not reachable here: a new Facebook account becomes friends with every
		/// Facebook account already on this server. MakeFriends adds more.
		/// </summary>
		void AddFirstFriends(UserRecord u)
		{
			foreach (UserRecord other in Data.Users.Where(x => x != u && x.LoginType == "facebook"))
				Befriend(u, other);
		}

		static void Befriend(UserRecord a, UserRecord b)
		{
			if (!a.FbFriends.Contains(b.FbId))
				a.FbFriends.Add(b.FbId);
			if (!b.FbFriends.Contains(a.FbId))
				b.FbFriends.Add(a.FbId);
		}

		public void MakeFriends(string fbIdA, string fbIdB)
		{
			lock (Sync)
			{
				Befriend(Data.Users.First(x => x.FbId == fbIdA), Data.Users.First(x => x.FbId == fbIdB));
				Save();
			}
		}

		bool GiftSentRecently(UserRecord from, UserRecord to)
		{
			DateTime since = Now - GiftInterval;
			return Data.Gifts.Any(g => g.FromUserId == from.Id && g.ToUserId == to.Id && g.SentAt > since);
		}

		/// <summary>myFriends: the user's Facebook friends who play, with the FriendRequestData keys.</summary>
		JsonArray FriendList(UserRecord u)
		{
			var list = new JsonArray();
			foreach (UserRecord f in Data.Users.Where(x => x != u && x.LoginType == "facebook" && u.FbFriends.Contains(x.FbId)))
			{
				list.Add(new JsonObject
				{
					["full_name"] = f.FullName, ["image_url"] = ImageUrlOf(f), ["login_token"] = f.LoginToken,
					["current_level"] = f.CurrentLevel, ["online"] = Text(IsOnline(f.Id)),
					["gift_sent"] = Text(GiftSentRecently(u, f)),
				});
			}
			return list;
		}

		/// <summary>The gift routes of the API (path after /api/v1/); null when the path is not one of them.</summary>
		Answer SocialRoute(string method, string[] path, NameValueCollection query, NameValueCollection form)
		{
			if (method == "GET" && path.Length == 3 && path[0] == "users" && path[2] == "gifts.json")
				return GiftsToCollect(path[1]);
			if ((method == "PUT" || method == "POST") && path.Length == 2 && path[0] == "gifts" && path[1].EndsWith(".json") && path[1] != "gifts.json")
				return CollectGift(path[1].Substring(0, path[1].Length - 5), form["gift[confirmed]"]);
			if (method == "POST" && path.Length == 1 && path[0] == "gifts.json")
				return SendGift(form["gift[sender_token]"], form["gift[receiver_token]"], form["gift[gift_type]"]);
			return null;
		}

		/// <summary>GET users/{token}/gifts.json: the gifts sent to the user and not yet collected (GiftData keys).</summary>
		Answer GiftsToCollect(string token)
		{
			UserRecord u = FindUserByToken(token);
			if (u == null)
				return Answer.Error(404, "User not found");
			var list = new JsonArray();
			foreach (GiftRecord g in Data.Gifts.Where(x => x.ToUserId == u.Id && !x.Confirmed).OrderBy(x => x.SentAt))
			{
				UserRecord from = Data.Users.First(x => x.Id == g.FromUserId);
				list.Add(new JsonObject
				{
					["id"] = g.Id, ["full_name"] = from.FullName, ["user_login_token"] = from.LoginToken,
					["gift_type"] = g.GiftType, ["image_url"] = ImageUrlOf(from), ["confirmed"] = Text(g.Confirmed),
				});
			}
			return Answer.Json(list);
		}

		/// <summary>PUT gifts/{id}.json with gift[confirmed]=true: collects the gift once.</summary>
		Answer CollectGift(string id, string confirmed)
		{
			GiftRecord g = Data.Gifts.FirstOrDefault(x => x.Id == id);
			bool success = g != null && !g.Confirmed && string.Equals(confirmed, "true", StringComparison.OrdinalIgnoreCase);
			if (success)
			{
				g.Confirmed = true;
				Save();
			}
			return Answer.Json(new JsonObject { ["success"] = success });
		}

		/// <summary>POST gifts.json: one gift ("coins" or "freespins") per friend per GiftInterval.</summary>
		Answer SendGift(string senderToken, string receiverToken, string giftType)
		{
			UserRecord from = FindUserByToken(senderToken);
			UserRecord to = FindUserByToken(receiverToken);
			string refusal = null;
			if (from == null || to == null || from == to)
				refusal = "Unknown sender or receiver";
			else if (giftType != "coins" && giftType != "freespins")
				refusal = "Unknown gift type";
			else if (GiftSentRecently(from, to))
				refusal = "Gift already sent";
			if (refusal != null)
				return Answer.Json(new JsonObject { ["success"] = false, ["message"] = refusal });
			var gift = new GiftRecord
			{
				Id = (Data.NextGiftId++).ToString(), FromUserId = from.Id, ToUserId = to.Id, GiftType = giftType, SentAt = Now,
			};
			Data.Gifts.Add(gift);
			Save();
			return Answer.Json(new JsonObject { ["success"] = true, ["id"] = gift.Id });
		}
	}
}
