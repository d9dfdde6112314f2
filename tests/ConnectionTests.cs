/*
 * Drives the game client end to end against an in-process server. Each test starts the client and
 * logs in or plays as a guest. Most tests then break the connection: they close live sockets,
 * change the server state, stop the server, or point the gate at a listener that never replies.
 * They check the popups, scene changes, login state and request counter that follow.
 */
using System.Net;
using System.Net.Sockets;
using Game.SlotGame.Server;
using SlotHost;
using UnityEngine;
using Xunit;

public class ConnectionTests : GameTest
{
	[Fact]
	public void FacebookPlayerWhoLosesTheConnectionReconnectsFromThePopUp()
	{
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		// Closing every live connection from the server side is what brings up the connection-lost
		// popup; its OK button logs in again and its cancel button falls back to a guest on the
		// Init scene.
		foreach (var connection in Server.LiveConnections())
			connection.Close();
		WaitFor(() => GameObject.Find("OkButton") != null, "connection lost popup");
		Assert.Equal(PopUpConstants.CONNECTION_LOST.title, GameObject.Find("Message").GetComponent<UILabel>().text);
		Assert.Equal(OnlineState.LOGGED_OUT, API.state);

		Click("OkButton");
		WaitFor(() => API.state == OnlineState.LOGGED_IN, "logged in again");
		WaitFor(() => !GeneralPopUp.instance.gameObject.activeSelf, "popup closed");
		Assert.True(Server.IsOnline(ProfileManager.MyProfile.Id));
	}

	[Fact]
	public void PlayingOfflineFromTheConnectionLostPopUpGoesBackToTheSplashAsAGuest()
	{
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		foreach (var connection in Server.LiveConnections())
			connection.Close();
		Click("CancelButton");
		WaitForScene("Init");
		Assert.Equal(LoginType.GUEST, PlayerLocalData.LoginTypeProp);
	}

	[Fact]
	public void ServerThatGoesDownAfterItsMaintenanceWarningShowsOnlyTheMaintenanceNotice()
	{
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		WaitFor(() => API.state == OnlineState.LOGGED_IN, "guest logged in");
		// Moving from "maintenance" to "down" must swap the warning for the maintenance notice
		// rather than stack a second panel, so exactly one panel may stay active.
		Server.State = "maintenance";
		WaitFor(() => GeneralPopUpSingle.instance.gameObject.activeSelf, "maintenance warning");
		Server.State = "down";
		WaitFor(() => GeneralPopUpSingle.instance.title.text == PopUpConstants.MAINTAINENANCE.title, "maintenance notice");
		Assert.Single(GeneralPopUpSingle.instance.popUps, panel => panel.activeSelf);
	}

	[Fact]
	public void GateThatNeverAnswersTimesOutAndTheGuestPlaysOffline()
	{
		// Port 0 lets the OS choose a free port; the listener is started but never answers, so the
		// gate request can only time out.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		Start();
		System.Environment.SetEnvironmentVariable("SLOTS_GATE_PORT", ((IPEndPoint)silent.LocalEndpoint).Port.ToString());
		Constants.IsProduction = true;
		Click("LaterButton");
		Assert.NotNull(GameObject.Find("LoadingIcon1"));
		// The 15-second wait covers the gate timeout; afterwards the spinner must be gone and no
		// request left counted.
		WaitForScene("Lobby", 15f);
		Assert.Null(GameObject.Find("LoadingIcon1"));
		Assert.Equal(OnlineState.LOGGED_OUT, API.state);
		Assert.Equal(0, API.RequestsCount);
		silent.Stop();
	}

	[Fact]
	public void FacebookLoginThatCannotReachTheServerLeavesNoSpinner()
	{
		Server.Stop();
		Start();
		Click("LoginButton");
		WaitFor(() => API.state == OnlineState.LOGGED_OUT && GameObject.Find("LoginButton") != null, "login failed");
		Click("LaterButton");
		WaitForScene("Lobby");
		Assert.Equal(0, API.RequestsCount);
		Assert.Null(GameObject.Find("LoadingIcon1"));
	}

	[Fact]
	public void RepliesReachTheirRequestersByRouteAndReleaseTheRequestCounter()
	{
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
		SimpleJson.JsonObject joined = null, stoodUp = null;
		API.Request("connector.entryHandler.joinMachine", reply => joined = reply, (int)MachineType.Roman);
		API.Request("connector.entryHandler.standUp", reply => stoodUp = reply);
		// Two requests sent back to back leave the counter at 1, not 2; once both replies come
		// back, each to the callback of its own route, it drops to 0.
		Assert.Equal(1, API.RequestsCount);
		WaitFor(() => joined != null && stoodUp != null, "replies");
		Assert.Equal("connector.entryHandler.joinMachine", joined["route"]);
		Assert.Equal("connector.entryHandler.standUp", stoodUp["route"]);
		Assert.Equal(0, API.RequestsCount);
	}
}
