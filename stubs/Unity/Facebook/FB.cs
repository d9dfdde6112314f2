// Stand-in for the Facebook SDK's FB class: a sign-in service that signs in the user a setting names and answers on the main loop; it keeps nothing beyond the process.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public static class FB
{
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	public static string AccessToken { get; private set; } = "";

	/// <summary>An app request the game sent (kept for tests).</summary>
	public sealed class AppRequestRecord
	{
		public string RequestId, Message, Data, Title;
		public string[] To;
	}

	public static readonly List<AppRequestRecord> SentRequests = new List<AppRequestRecord>();

	/// <summary>The stand-in user: setting SLOTS_FB_USER, default "fb-user-1".</summary>
	public static string StandInUserId
	{
		get { string id = Environment.GetEnvironmentVariable("SLOTS_FB_USER"); return string.IsNullOrEmpty(id) ? "fb-user-1" : id; }
	}

	/// <summary>The access token the stand-in issues for a user id: "token-" + id.</summary>
	public static string TokenFor(string userId) { return "token-" + userId; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		EngineHost.Post(() =>
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		});
	}

	public static void Login(string scope, FacebookDelegate callback = null)
	{
		EngineHost.Post(() =>
		{
			FBResult result;
			if (!IsInitialized)
				result = new FBResult(null, "FB.Login called before FB.Init");
			else
			{
				UserId = StandInUserId;
				AccessToken = TokenFor(UserId);
				IsLoggedIn = true;
				result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> {
					{ "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken }, { "granted_scopes", scope ?? "" } }));
			}
			if (callback != null) callback(result);
		});
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		FBResult result;
		if (!IsLoggedIn)
			result = new FBResult(null, "not logged in");
		else
		{
			var record = new AppRequestRecord { RequestId = (SentRequests.Count + 1).ToString(), Message = message, Data = data, Title = title, To = to ?? new string[0] };
			SentRequests.Add(record);
			result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "request", record.RequestId }, { "to", record.To } }));
		}
		if (callback != null) EngineHost.Post(() => callback(result));
	}
}
