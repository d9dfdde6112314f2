/*
 * Drives the login screen through the host against the test server: a guest login, a Facebook
 * login that logs itself in on the next run, a Facebook account whose session is already held,
 * maintenance, no internet and a status check that never answers. Each test ends by checking the
 * scene loaded, API.state and, where it logs in, the server's own record of the user.
 */
using System.Net;
using System.Net.Sockets;
using Game.SlotGame.Server;
using pomeloUnityClient;
using SimpleJson;
using SlotHost;
using UnityEngine;
using Xunit;

public class LoginTests : GameTest
{
	[Fact]
	public void GuestLoginLoadsTheLobbyWithTheServersProfile()
	{
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		Assert.Equal(OnlineState.LOGGED_IN, API.state);
		// The server knows the guest by the token the game holds and marks that user online.
		var user = Server.FindUserByToken(ProfileManager.MyProfile.LoginToken);
		Assert.NotNull(user);
		Assert.True(Server.IsOnline(ProfileManager.MyProfile.Id));
	}

	[Fact]
	public void FacebookLoginLoadsTheLobbyAndLogsInByItselfOnTheNextStart()
	{
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		Assert.Equal(OnlineState.LOGGED_IN, API.state);
		Assert.Equal(LoginType.FB, PlayerLocalData.LoginTypeProp);
		string id = ProfileManager.MyProfile.Id;
		Assert.Equal(id, Server.FindUserByFbId(FB.UserId).Id);

		// The saved Facebook login type makes the next run reach the lobby with no tap, as the
		// same server user.
		Restart();
		WaitForScene("Lobby");
		Assert.Equal(id, ProfileManager.MyProfile.Id);
	}

	[Fact]
	public void FacebookUserAlreadyLoggedInGetsTheButtonsBack()
	{
		Start();
		HoldSessionOfFacebookUser();
		Click("LoginButton");
		// The game's own login is refused because the session is held, and Init shows its buttons
		// again, logged out.
		WaitFor(() => GameObject.Find("LoginButton") != null, "login buttons back");
		Assert.Equal("Init", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("LaterButton"));
		Assert.Equal(OnlineState.LOGGED_OUT, API.state);
	}

	/// <summary>Another session of the stand-in Facebook user on this device holds the connector.</summary>
	void HoldSessionOfFacebookUser()
	{
		// Logs in through FB so that UserId and AccessToken are set; the frames let that login
		// finish.
		FB.Init(null);
		FB.Login("email", null);
		EngineHost.Run(0.1f);
		// The same two steps the game takes: the gate answers with the user record, then the
		// connector's enter uses that record's tokens.
		var gate = new PomeloClient("127.0.0.1:" + Server.GatePort);
		gate.init();
		JsonObject user = null;
		gate.request("gate.gateHandler.getConnector", new JsonObject { ["login_type"] = "facebook", ["device_id"] = SystemInfo.deviceUniqueIdentifier,
			["fb_id"] = FB.UserId, ["access_token"] = FB.AccessToken }, reply => user = (JsonObject)reply["user"]);
		WaitFor(() => user != null, "gate reply");
		var connector = new PomeloClient("127.0.0.1:" + Server.ConnectorPort);
		connector.init();
		bool entered = false;
		connector.request("connector.entryHandler.enter", new JsonObject { ["id"] = user["id"], ["previous_login_token"] = user["previous_login_token"],
			["login_token"] = user["login_token"], ["deviceChanged"] = false }, reply => entered = true);
		WaitFor(() => entered, "enter reply");
		Assert.True(Server.IsOnline(user["id"].ToString()));
	}

	[Fact]
	public void MaintenancePopUpQuitsTheGameOrGoesToTheLobby()
	{
		// With the server in maintenance, OK on the popup asks the host to quit; after a restart,
		// Cancel goes on to the lobby while still logged out.
		Server.State = "maintenance";
		Start();
		WaitFor(() => GeneralPopUp.instance != null && GeneralPopUp.instance.gameObject.activeSelf, "maintenance popup");
		Assert.Equal(PopUpConstants.MAINTAINENANCE.title, GameObject.Find("Message").GetComponent<UILabel>().text);
		Click("OkButton");
		Assert.True(EngineHost.QuitRequested);

		Restart();
		Click("CancelButton");
		WaitForScene("Lobby");
		Assert.Equal(OnlineState.LOGGED_OUT, API.state);
	}

	[Fact]
	public void WithoutInternetTheButtonsShowAndLaterPlaysOffline()
	{
		// Dispose sets reachability back, so later tests are online again.
		Application.internetReachability = NetworkReachability.NotReachable;
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		Assert.Equal(OnlineState.LOGGED_OUT, API.state);
	}

	[Fact]
	public void StatusWithoutReplyShowsTheRetryPopUpAfterTenSecondsAndRetryLogsIn()
	{
		// A listener that accepts connections but never answers, on a free port chosen by the
		// system.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		GameHost.PointAt(Server);
		System.Environment.SetEnvironmentVariable("SLOTS_MAINTENANCE_HOST", "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		Constants.IsProduction = true;
		GameHost.LoadSplash();
		// Twelve seconds, since the retry popup appears only after the ten-second wait.
		WaitFor(() => GameObject.Find("CancelButton") != null, "retry popup", 12f);
		Assert.Equal(PopUpConstants.NO_INTERNET_RETRY_SPLASH.title, GameObject.Find("Message").GetComponent<UILabel>().text);
		silent.Stop();
		// After the silent listener stops and the host points back at the server, OK retries and
		// the login goes through.
		GameHost.PointAt(Server);
		Click("OkButton");
		Click("LaterButton");
		WaitForScene("Lobby");
		Assert.Equal(OnlineState.LOGGED_IN, API.state);
	}
}
