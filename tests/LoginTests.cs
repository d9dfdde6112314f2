using Game.SlotGame.Server;
using SlotHost;
using Xunit;

public class LoginTests : GameTest
{
	[Fact]
	public void GuestLoginLoadsTheLobbyWithTheServersProfile()
	{
		Start();
		Assert.True(GameHost.Click("LaterButton"));
		WaitForScene("Lobby");
		Assert.Equal(OnlineState.LOGGED_IN, API.state);
		var user = Server.FindUserByToken(ProfileManager.MyProfile.LoginToken);
		Assert.NotNull(user);
		Assert.True(Server.IsOnline(ProfileManager.MyProfile.Id));
	}
}
