/*
 * Drives the lobby screen end to end through the host. Each test seeds the server under its lock
 * (FacebookUser, Gift) or the game's local state (PlayerPrefs, PlayerLocalData) before Start,
 * because the lobby reads them as it opens. It then reaches the lobby by a guest or Facebook
 * login, taps objects by name and checks labels, the game's statics, the saved file and the
 * server's records. Expected balances are worked from the new guest's 20000 coins. Wheels that
 * animate are waited on with RunFast, under a wall-clock limit.
 */
using System;
using System.IO;
using System.Linq;
using Game.SlotGame.Server;
using SlotGameServer;
using SlotHost;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	/// <summary>
	/// Shared by all tests and only read: expected XP fractions and bonus amounts are worked out
	/// from its xpForNextLevel and defaultBet tables.
	/// </summary>
	static readonly EconomyData Tables = new EconomyData();

	/// <summary>
	/// A fresh guest: LaterButton on the login screen skips Facebook, and the guest starts with the
	/// 20000 coins that several tests use as their baseline.
	/// </summary>
	void GuestLobby()
	{
		Start();
		Click("LaterButton");
		WaitForScene("Lobby");
	}

	/// <summary>A guest lobby with Arabian (level 5) open.</summary>
	void ArabianLobby()
	{
		Start();
		// Done after Start but before LaterButton, so the lobby, built after this, already finds
		// Arabian unlocked, although a new guest is only level 1.
		EconomyManager.UnLockMachine(MachineType.Arabian);
		Click("LaterButton");
		WaitForScene("Lobby");
	}

	/// <summary>
	/// GameObject.Find returns null for an absent or inactive object, so reading a label that is
	/// not shown throws and fails the test.
	/// </summary>
	static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Find only sees active objects, so this means the object is on screen, not merely that it
	/// exists.
	/// </summary>
	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>Runs frames back to back, as a fast device would, until the condition holds.</summary>
	static void RunFast(Func<bool> done, string what)
	{
		// The limit is real time, checked before each frame, so the loop fails after 20 seconds
		// however many frames it has run.
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!done())
		{
			Assert.True(DateTime.Now < end, what);
			EngineHost.Frame();
		}
	}

	/// <summary>
	/// Reads the save file again, so assertions compare the in-memory economy with what was
	/// actually written to disk.
	/// </summary>
	static SaveData Saved()
	{
		var saved = new SaveData();
		saved.GetDataFromFile();
		return saved;
	}

	/// <summary>A Facebook account already on the server.</summary>
	UserRecord FacebookUser(string fbId, Action<UserRecord> set = null)
	{
		lock (Server.Sync)
		{
			// The lock keeps server threads off Data while it changes. The post-increment gives
			// each user its own id, and FirstName is the Facebook id, which is what friend lists
			// later show as the name.
			var user = new UserRecord { Id = (Server.Data.NextUserId++).ToString(), LoginType = "facebook", FbId = fbId, FirstName = fbId, LoginToken = Guid.NewGuid().ToString("N") };
			// set runs before Add, so the server never sees a user that is only partly filled in.
			if (set != null)
				set(user);
			Server.Data.Users.Add(user);
			return user;
		}
	}

	void Gift(UserRecord from, UserRecord to, string type)
	{
		lock (Server.Sync)
			Server.Data.Gifts.Add(new GiftRecord { Id = (Server.Data.NextGiftId++).ToString(), FromUserId = from.Id, ToUserId = to.Id, GiftType = type, SentAt = Server.Now });
	}

	[Fact]
	public void J4_HeaderShowsTheServersProfileAfterAFacebookLogin()
	{
		// Halfway between the XP needed for levels 2 and 3. With thresholds a and b, the bar at
		// level 3 is expected to fill (stars - a) / (b - a) = 0.5, checked to three decimals
		// below.
		double stars = (Tables.xpForNextLevel[1] + Tables.xpForNextLevel[2]) / 2;
		FacebookUser(FB.StandInUserId, u => { u.TotalCoins = 54321; u.CurrentLevel = 3; u.Stars = stars; });
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		Assert.Equal("54321", Text("TotalCoins"));
		Assert.Equal("3", Text("Level"));
		Assert.Equal(0.5f, GameObject.Find("XpBar").GetComponent<UISprite>().fillAmount, 3);
		// The jackpot labels fill only after a server reply, so this waits; the major jackpot is
		// checked once the minor one has arrived. The server's "Min" key feeds the MiniJackpot
		// label.
		WaitFor(() => Text("MiniJackpot") == "$" + Server.Data.Jackpots["Min"], "minor jackpot");
		Assert.Equal("$" + Server.Data.Jackpots["Major"], Text("MajorJackpot"));
		Assert.Equal("10000", UnityEngine.Object.FindObjectOfType<FortuneOfWheel>().wheelWinValues[0].text);
	}

	[Fact]
	public void J5_HourlyBonusWhenDueIsDoubledByTheAdAndScheduledAgain()
	{
		// A target one minute in the past makes the bonus due on start. It is written with
		// DateTime.ToString and read back with Convert.ToDateTime in the same culture.
		PlayerPrefs.SetString("TargetTime", DateTime.Now.AddMinutes(-1).ToString());
		GuestLobby();
		// The bonus is twice the first default bet, and the ad doubles it again, so the balance
		// becomes 20000 + 2 * bonus.
		double bonus = Tables.defaultBet[0] * 2;
		Click("CollectButton");
		Assert.Equal(bonus.ToString(), Text("HourlyBonusAmount"));
		Click("WatchAdButton");
		WaitFor(() => EconomyManager.totalCoins == 20000 + 2 * bonus, "bonus paid");
		Assert.Equal("rewardedVideo", UnityAdsHelper.Shown.Last());
		// The next bonus is scheduled about two hours ahead, the same span the next test's timer
		// shows.
		Assert.True(Convert.ToDateTime(PlayerPrefs.GetString("TargetTime")) > DateTime.Now.AddMinutes(119));
		Assert.False(Shown("CollectButton"));
		Assert.Equal(EconomyManager.totalCoins, Saved().totalCoins);
	}

	[Fact]
	public void HourlyBonusBeforeItsTimeCannotBeCollected()
	{
		GuestLobby();
		Assert.False(Shown("CollectButton"));
		// For a new guest the timer starts at two hours, so in the first seconds it reads 01:59.
		Assert.StartsWith("01:59:", Text("Timer"));
	}

	[Fact]
	public void J6_DailyWheelPaysTheSegmentItStopsOnTimesTheDayOfTheStreak()
	{
		// A last spin just over a day ago, with a streak of 2, makes today the third day of the
		// streak: Day2 is drawn as past and Day3 as current.
		PlayerPrefs.SetString("CurrentDate", DateTime.Now.AddDays(-1).AddHours(-1).ToString());
		PlayerPrefs.SetInt("DayCount", 2);
		GuestLobby();
		Assert.Equal("FW_IMG_Previous Day", GameObject.Find("Day2").GetComponent<UISprite>().spriteName);
		Assert.Equal("FW_IMG_Current Day", GameObject.Find("Day3").GetComponent<UISprite>().spriteName);
		var wheel = UnityEngine.Object.FindObjectOfType<FortuneOfWheel>();
		Click("SpinButton");
		RunFast(() => EconomyManager.totalCoins > 20000, "wheel paid");
		// The segment's amount times 3, the day of the streak.
		Assert.Equal(20000 + 3 * wheel.CalculatedWinAmount, EconomyManager.totalCoins);
		// The wheel's child with the greatest y is the one at the top under the pointer, and its
		// name carries the amount of that segment.
		Transform underPointer = wheel.WheelFortune.transform.Cast<Transform>().OrderBy(s => s.position.y).Last();
		Assert.Equal("ToouchCollider_" + wheel.CalculatedWinAmount, underPointer.name);
		Assert.Equal(EconomyManager.totalCoins, Saved().totalCoins);
	}

	[Fact]
	public void J7_VideoAdOpensTheAdWheelThenTheOfferWaitsTenMinutes()
	{
		GuestLobby();
		Click("FreeCoinsButton");
		Click("WatchVideoButton");
		WaitFor(() => Shown("AdWheelOfFortune"), "ad wheel");
		var wheel = UnityEngine.Object.FindObjectOfType<FortuneOfWheelForAdd>();
		Click("AdSpinButton");
		RunFast(() => EconomyManager.totalCoins > 20000, "ad wheel paid");
		// Unlike the daily wheel, the ad wheel pays its segment once, with no streak factor.
		Assert.Equal(20000 + wheel.CalculatedWinAmount, EconomyManager.totalCoins);
		Click("FreeCoinsButton");
		Assert.True(Shown("AdTimerPopUp"));
		// A second tap on free coins shows the countdown, which has just begun, so it reads 00:09.
		Assert.StartsWith("00:09:", Text("AddTimer"));
	}

	[Fact]
	public void J8_TilesAreLockedBelowTheirLevelAndAnOpenTileLoadsItsMachine()
	{
		GuestLobby();
		// A level-1 guest sees Pirate locked at level 2, so tapping it leaves the lobby loaded,
		// while Roman has no lock and opens GamePlay.
		Assert.Equal("Level 2", Text("Pirate/UnlockLevel/Label"));
		Assert.True(Shown("Pirate/Lock"));
		Assert.False(Shown("Roman/Lock"));
		Click("Pirate");
		Assert.Equal("Lobby", Application.loadedLevelName);
		Click("Roman");
		WaitForScene("GamePlay");
		Assert.Equal(MachineType.Roman, GameController.ControllerInstance.MachineType);
		Assert.Equal("1_LOBBY_TITLE", GameObject.Find("LoadingScreen/MachineTitle").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void MachinesOneAndTwoCannotBeDeleted()
	{
		GuestLobby();
		// The long press is accepted, but no delete popup opens for the first two machines.
		Assert.True(GameHost.Press("Roman", 0.6f));
		Assert.False(GeneralPopUp.instance.gameObject.activeSelf);
	}

	[Fact]
	public void J9_OnlineMachineDownloadsWithItsVersionsFileAndALongPressDeletesIt()
	{
		ArabianLobby();
		Assert.True(Shown("Arabian/Download"));
		Click("Arabian");
		// Done means the flag for machine 3 is set and the progress bar has gone.
		WaitFor(() => MachineDownLoader.IsMachineDownloaded(3) && !Shown("Arabian/ProgressBar"), "Arabian downloaded");
		string game = Path.Combine(Folder, "game");
		// The game's copy of the math bundle must match the server's file byte for byte.
		Assert.Equal(File.ReadAllBytes(Path.Combine(Server.MachinesFolder, "3", "m3_v1.unity3d")), File.ReadAllBytes(Path.Combine(game, "m3_v1.unity3d")));
		// The versions file records the graphics version that was installed.
		Assert.Contains("\"AssetCurrentVersion\":\"Graphics3_v1\"", File.ReadAllText(Path.Combine(game, "3.json")));
		Assert.False(Shown("Arabian/Download"));

		// After a download, a long press opens the delete popup titled for machine 3; OK removes
		// the bundle and brings the download icon back.
		Assert.True(GameHost.Press("Arabian", 0.6f));
		Assert.Equal("3_LOBBY_TITLE", GeneralPopUp.instance.deletePopUpSprite.spriteName);
		Click("OkButton");
		Assert.False(MachineDownLoader.IsMachineDownloaded(3));
		Assert.False(File.Exists(Path.Combine(game, "m3_v1.unity3d")));
		Assert.True(Shown("Arabian/Download"));
	}

	[Fact]
	public void DownloadWithTheServerGoneShowsTheFailurePopUp()
	{
		ArabianLobby();
		// Stopped after the lobby loaded, so only the download request fails. The empty list shows
		// the failed downloader was dropped.
		Server.Stop();
		Click("Arabian");
		WaitFor(() => GeneralPopUpSingle.instance.gameObject.activeSelf, "failure popup");
		Assert.Equal(PopUpConstants.DOWNLOAD_FAIL_NET.title, GeneralPopUpSingle.instance.title.text);
		Assert.True(Shown("Arabian/Download"));
		Assert.Empty(GameController.downloaders);
	}

	/// <summary>Taps Arabian to download it from a copy of the server's files, and takes that file away once the
	/// asset list is read.</summary>
	string DownloadArabianWithout(string file)
	{
		// Works on a copy in the test's folder, so deleting one file never touches the server's
		// own machines folder.
		string machines = Path.Combine(Folder, "machines");
		Directory.CreateDirectory(Path.Combine(machines, "3"));
		foreach (string bundle in Directory.GetFiles(Path.Combine(Server.MachinesFolder, "3")))
			File.Copy(bundle, Path.Combine(machines, "3", Path.GetFileName(bundle)));
		Server.MachinesFolder = machines;
		ArabianLobby();
		Click("Arabian");
		// A non-null mathversion shows the asset list has been parsed. Deleting the file after
		// that makes only its later request fail, not the list.
		WaitFor(() => GameController.downloaders.Count > 0 && GameController.downloaders[0].serverJson != null && GameController.downloaders[0].serverJson.mathversion != null, "asset list read");
		File.Delete(Path.Combine(machines, "3", file));
		return Path.Combine(Folder, "game", "3.json");
	}

	[Fact]
	public void GraphicsThatFailToDownloadShowTheFailurePopUp()
	{
		// Losing the graphics bundle fails the whole download, so the tile still offers it.
		DownloadArabianWithout("Graphics3_v1.unity3d");
		WaitFor(() => GeneralPopUpSingle.instance.gameObject.activeSelf, "failure popup");
		Assert.Equal(PopUpConstants.DOWNLOAD_FAIL_NET.title, GeneralPopUpSingle.instance.title.text);
		Assert.True(Shown("Arabian/Download"));
	}

	[Fact]
	public void BonusGameFileThatFailsToDownloadIsNotRecordedAsInstalled()
	{
		string versions = DownloadArabianWithout("Mini3_v1.txt");
		// The failure popup comes first; the versions file is then written with the math and
		// graphics that did arrive.
		WaitFor(() => GeneralPopUpSingle.instance.gameObject.activeSelf, "failure popup");
		WaitFor(() => File.ReadAllText(versions).Contains("\"MathVersions\":[\"m3_v1\"],\"AssetVersions\":[\"Graphics3_v1\"]"), "graphics and math recorded");
		// The mini-game file that failed is left out of the record, so a later run does not treat
		// it as installed.
		Assert.Contains("\"MiniGameVersions\":[]", File.ReadAllText(versions));
	}

	[Fact]
	public void J10_SettingsAreKeptAcrossRunsAndLogInAndOutOfFacebookAndReplayTheTutorial()
	{
		GuestLobby();
		Click("SettingsButton");
		// Turns music off and fast mode on; Restart then rereads them from the saved data.
		Click("MusicOff");
		Click("FastModeOn");
		Restart();
		Click("LaterButton");
		WaitForScene("Lobby");
		Click("SettingsButton");
		// Each shown button is the one that would flip its setting, so MusicOn means music is off,
		// SFXOff means sound effects stayed on and FastModeOff means fast mode is on.
		Assert.True(Shown("MusicOn") && Shown("SFXOff") && Shown("FastModeOff"));
		Assert.False(PlayerLocalData.Music);

		Click("FBLoginButton");
		WaitFor(() => Application.loadedLevelName == "Lobby" && API.state == OnlineState.LOGGED_IN, "Facebook lobby");
		Click("SettingsButton");
		Assert.Equal(FB.StandInUserId, Text("PlayerName"));
		// Logging out from settings goes back to the Init scene with the login type reset to
		// guest.
		Click("FBLogoutButton");
		WaitForScene("Init");
		Assert.Equal(LoginType.GUEST, PlayerLocalData.LoginTypeProp);

		Click("LaterButton");
		WaitForScene("Lobby");
		Click("SettingsButton");
		// The tutorial always replays on Roman, with ShowTutorial set.
		Click("PlayTutorial");
		WaitForScene("GamePlay");
		Assert.Equal(MachineType.Roman, GameController.ControllerInstance.MachineType);
		Assert.True(SettingDialogBox.ShowTutorial);
	}

	[Fact]
	public void J11_PaidPackCreditsItsCoinsAndTellsTheServer()
	{
		GuestLobby();
		Click("StoreButton");
		Assert.Equal("88000", Text("Item4/DealCoins"));
		// The flag is static, so the finally resets it even if the wait fails, and later tests'
		// purchases go unpaid.
		GoogleIAB.StandInPays = true;
		try
		{
			Click("Item4");
			// 20000 + 88000 from the pack.
			WaitFor(() => Text("TotalCoins") == "108000", "coins credited");
		}
		finally
		{
			GoogleIAB.StandInPays = false;
		}
		// The purchase adds 50 to the total kept in the save data, and the same total reaches the
		// server's record.
		Assert.Equal(50, EconomyManager.saveData.TotalIAPmade);
		WaitFor(() => Server.FindUser(ProfileManager.MyProfile.Id).TotalIapMade == 50, "total_iap_made sent");
		Assert.Equal(108000, Saved().totalCoins);
	}

	[Fact]
	public void UnpaidPurchaseGivesNothing()
	{
		GuestLobby();
		Click("StoreButton");
		// The failure is shown as an alert that the host writes to the console, so output is
		// captured for the half second and restored in the finally.
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Click("Item6");
			EngineHost.Run(0.5f);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("alert Purchase Failed: Please Try Again [OK]", output.ToString());
		// StandInPays is false here, so the purchase fails and neither the coins nor the purchase
		// total change.
		Assert.Equal(20000, EconomyManager.totalCoins);
		Assert.Equal(0, EconomyManager.saveData.TotalIAPmade);
	}

	[Fact]
	public void PurchasePendingFromAnEarlierRunIsCreditedOnce()
	{
		// A 5-coin purchase left pending from an earlier run.
		PlayerLocalData.LastPurchase = 5;
		GuestLobby();
		EconomyManager.SaveDataToFile();
		// Saving twice checks that the pending purchase is credited once: 20000 + 5, not + 10.
		EconomyManager.SaveDataToFile();
		Assert.Equal(20005, EconomyManager.totalCoins);
		Assert.Equal(20005, Saved().totalCoins);
	}

	[Fact]
	public void PastPurchasesRaiseTheVipLevelThatScalesThePacks()
	{
		GuestLobby();
		// A purchase total of 50 gives VIP level 4 when the VIP screen opens; Item4's deal coins
		// then read 4 * 88000 = 352000.
		EconomyManager.saveData.TotalIAPmade = 50;
		Click("VipButton");
		Assert.Equal(4, EconomyManager.LoyaltyLevel);
		Assert.Equal("352000", Text("Item4/DealCoins"));
		Assert.Equal("272000", Text("Item4/Coins"));
		Assert.Equal("30%\nOFF", Text("Item4/Off"));
	}

	[Fact]
	public void J12_FacebookPlayerCollectsAGiftGivesOneBackAndSendsToAFriend()
	{
		UserRecord player = FacebookUser(FB.StandInUserId);
		UserRecord friend = FacebookUser("fb-friend");
		UserRecord other = FacebookUser("fb-other");
		Server.MakeFriends(player.FbId, friend.FbId);
		Server.MakeFriends(player.FbId, other.FbId);
		// One coin gift from friend to player, not yet confirmed, so the lobby counts 1.
		Gift(friend, player, "coins");
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		Assert.Equal("1", Text("GiftCount"));

		Click("CollectGiftsButton");
		WaitFor(() => Shown("CollectAndGift"), "gift listed");
		Assert.Equal("Recieved 1000 Coins", Text("0/Message"));
		Click("CollectAndGift");
		WaitFor(() => Text("0/ButtonParent/Result/Result") == "Gift Successfully Sent!!", "gift sent back");
		// Collecting pays 1000 coins, marks the gift confirmed and sends a new coin gift back to
		// the friend.
		Assert.Equal(21000, EconomyManager.totalCoins);
		Assert.True(Server.Data.Gifts[0].Confirmed);
		Assert.Contains(Server.Data.Gifts, g => g.FromUserId == player.Id && g.ToUserId == friend.Id && g.GiftType == "coins");
		Click("CloseGifts");

		Click("SendGiftsButton");
		WaitFor(() => Shown("SendFreeSpins"), "friends listed");
		// Row 1 shows the other user, named by the Facebook id that FacebookUser set as FirstName.
		Assert.Equal("fb-other", Text("FriendList/1/Name"));
		Click("SendFreeSpins");
		WaitFor(() => Text("FriendList/1/ButtonParent/Result/Result") == "You have sent freespins!!", "free spins sent");
		Assert.Contains(Server.Data.Gifts, g => g.FromUserId == player.Id && g.ToUserId == other.Id && g.GiftType == "freespins");
	}

	[Fact]
	public void GiftTakenMeanwhileIsNotCountedAndLeavesNoSpinner()
	{
		UserRecord player = FacebookUser(FB.StandInUserId);
		UserRecord friend = FacebookUser("fb-friend");
		Server.MakeFriends(player.FbId, friend.FbId);
		Gift(friend, player, "freespins");
		Start();
		Click("LoginButton");
		WaitForScene("Lobby");
		Click("CollectGiftsButton");
		WaitFor(() => Shown("CollectAndGift"), "gift listed");
		lock (Server.Sync)
			Server.Data.Gifts[0].Confirmed = true;
		Click("CollectAndGift");
		WaitFor(() => Shown("0/ButtonParent/Result"), "collect answered");
		Assert.Equal("Please try Later!!", Text("0/ButtonParent/Result/Result"));
		// The refused gift is not counted, so the count stays at 1, and the loading spinner is
		// hidden again.
		Assert.Equal(1, ProfileManager.MyProfile.GiftCount);
		Assert.False(Shown("MachineLoading/Spinner"));
	}

	[Fact]
	public void J13_GuestIsAskedToLogInWithFacebookThenInvitesFriends()
	{
		GuestLobby();
		Click("InviteButton");
		// A guest's invite first asks for a Facebook login; once logged in, the same button sends
		// one request titled "Slots Vegas".
		Click("Login");
		WaitFor(() => Application.loadedLevelName == "Lobby" && API.state == OnlineState.LOGGED_IN, "Facebook lobby");
		Assert.Equal(LoginType.FB, PlayerLocalData.LoginTypeProp);
		int sent = FB.SentRequests.Count;
		Click("InviteButton");
		Assert.Equal(sent + 1, FB.SentRequests.Count);
		Assert.Equal("Slots Vegas", FB.SentRequests.Last().Title);
		Assert.False(Shown("FbContents"));
	}

	[Fact]
	public void J14_TournamentPanelsShowEachMachinesTournament()
	{
		GuestLobby();
		var panels = UnityEngine.Object.FindObjectsOfType<TournamentInformation>();
		// A pass starts now and the server holds its replies for 1.5 s, so they arrive after the requests that follow.
		UnityEngine.Object.FindObjectOfType<TournamentCollection>().refreshTimer = 30f;
		lock (Server.Sync)
			EngineHost.Run(1.5f);
		// The panels are filled once every level label reads "1 - 10".
		WaitFor(() => panels.All(p => p.LevelLabel.text == "1 - 10"), "panels filled");
		string[] names = { "Roman", "Arabian", "Pirate", "Racing", "Egyptian", "Burlesque", "Underwater", "Sports", "Cities" };
		Assert.Equal(names, panels.Select(p => p.MachineNameLabel.text));
		// ToCycle put the clock one minute into a running tournament, so every machine's
		// tournament reads as started.
		Assert.All(panels, p => Assert.Equal("True", p.TournamentStartLabel.text));
		// Each panel shows a positive time on one of its two countdowns.
		Assert.All(panels, p => Assert.True(int.Parse(p.StartsInLabel.text) > 0 || int.Parse(p.EndsInLabel.text) > 0));
	}
}
