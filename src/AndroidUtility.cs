using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Device helpers: closing every open dialog, the free storage, the native alert and the flag
/// that the server asked for an app update.
/// </summary>
public class AndroidUtility : MonoBehaviour
{
	/// <summary>
	/// Set when the login reply says this version is too old; online play then stays off.
	/// </summary>
	public static bool updateRequired;

	public static AndroidUtility instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Closes every dialog and pop-up, then loads the given scene (the splash by default).
	/// </summary>
	public void CloseAllPopUps(int level = 0)
	{
		foreach (CrossHandler dialog in FindObjectsOfType<CrossHandler>())
		{
			dialog.gameObject.SetActive(false);
		}
		if (GeneralPopUp.instance != null)
		{
			GeneralPopUp.instance.SetActive(false);
		}
		if (GeneralPopUpSingle.instance != null)
		{
			GeneralPopUpSingle.instance.gameObject.SetActive(false);
		}
		Application.LoadLevel(level);
	}

	/// <summary>
	/// Free storage where downloads are saved, in MiB.
	/// </summary>
	public static long GetFileSize()
	{
		DriveInfo drive = new DriveInfo(Path.GetFullPath(Application.persistentDataPath));
		return drive.AvailableFreeSpace / (1024 * 1024);
	}

	/// <summary>
	/// The device's own alert box; without a device it is printed on the standard output, which the host shows.
	/// </summary>
	public static void ShowAlertDialogBox(string message, string title, string button)
	{
		Console.WriteLine("alert " + title + ": " + message + " [" + button + "]");
	}
}
