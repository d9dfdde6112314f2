/// <summary>
/// Every pop-up the game shows through GeneralPopUp and GeneralPopUpSingle.
/// </summary>
public static class PopUpConstants
{
	/// <summary>
	/// Each constant is one shared instance. PopUpStrings overrides neither Equals nor ==, so the
	/// comparison that picks a panel holds only for these very objects: a new PopUpStrings built
	/// with the same two texts matches none of them.
	/// </summary>
	public static readonly PopUpStrings DELETE_MACHINE = new PopUpStrings("Delete this machine from your device?", "Delete");
	/// <summary>
	/// readonly fixes only the reference. title and ok are public fields, so text written into one
	/// of these objects shows in every later pop-up that uses the same constant.
	/// </summary>
	public static readonly PopUpStrings EXIT_LOBBY = new PopUpStrings("Leave this machine and go back to the lobby?", "Yes");
	public static readonly PopUpStrings EXIT = new PopUpStrings("Do you want to quit the game?", "Quit");
	public static readonly PopUpStrings NO_INTERNET_RETRY_SPLASH = new PopUpStrings("No internet connection. Try again, or play offline?", "Retry");
	public static readonly PopUpStrings CONNECTION_LOST = new PopUpStrings("The connection to the server was lost.", "Retry");
	public static readonly PopUpStrings MAINTAINENANCE = new PopUpStrings("The server is under maintenance. Please come back later.", "OK");
	public static readonly PopUpStrings PRE_MAINTAINENANCE = new PopUpStrings("The server will go down for maintenance soon.", "OK");
	public static readonly PopUpStrings DOWNLOAD_FAIL_NET = new PopUpStrings("The download failed. Check your internet connection and try again.", "OK");
	public static readonly PopUpStrings DOWNLOAD_FAIL_SPACE = new PopUpStrings("Not enough free space on the device to download this machine.", "OK");
	public static readonly PopUpStrings MULTI_LOGIN = new PopUpStrings("Your account has signed in on another device.", "OK");
	public static readonly PopUpStrings NEW_UPDATE = new PopUpStrings("A new version of the game is available. Please update to play online.", "OK");
	public static readonly PopUpStrings NO_INTERNET = new PopUpStrings("No internet connection.", "OK");
	public static readonly PopUpStrings NO_NET_COINS_SAVED = new PopUpStrings("The server could not be reached. Your prize is kept; collect it later.", "OK");
}
