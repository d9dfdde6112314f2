/*
 * Manages the downloadable bundles of one slot machine. It reads the machine's local version
 * record from a per-machine JSON file, asks the server which graphic, math and mini-game bundles
 * are current, and starts a download coroutine for each bundle the record does not yet list.
 * DownloadMachine is the entry point; it starts DownloadFile, which parses the server reply into
 * serverJson and hands the downloads to the FileDownLoader. That downloader's four processed flags
 * together mark completion, which AllProcessFinished detects by clearing wholeprocess and removing
 * this instance from GameController.downloaders. Machine 1 can instead use the streaming path when
 * the server or its record names the first file set. Static helpers check or delete a machine's
 * installed files, using the current versions in its record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameVersioning;
using ParsersClasses;
using UnityEngine;

using Game.SlotGame.Server;

using SlotNetwork;

/// <summary>
/// Instances are ordered by machine number through CompareTo, so lists of downloaders can be
/// sorted.
/// </summary>
[Serializable]
public class MachineDownLoader:IComparable<MachineDownLoader>
{
	/// <summary>
	/// Built with a reference to this instance. Its isAssetProcessed, isMathProcessed,
	/// isMiniGameProcessed and isFileWriteProcessed flags are what AllProcessFinished checks.
	/// </summary>
	public FileDownLoader fld;

	/// <summary>
	/// Parsed local version record. The same object is passed to every download coroutine.
	/// </summary>
	public SlotVersionFileParser slotVersion;

	/// <summary>
	/// Last parsed server description of this machine's bundles. It is set in DownloadFile, and for
	/// machine 1 in isFirstMachineWithFirstVersion, where it is null if no server text is cached.
	/// </summary>
	public ServerJsonFile serverJson;

	/// <summary>
	/// Also the file name stem of the machine's version record, as versioncontrolpath +
	/// machineNumber + ".json".
	/// </summary>
	public int machineNumber;

	//Flag to check if the download is finished
	private bool downloading = false;

	//Variable to check unpack process
	private bool isExtract = false;

	/// <summary>
	/// Asset bundle size in megabytes, rounded to two decimals by AssetDownLoad.
	/// </summary>
	public double fileSize;
	//Full process control flag
	bool wholeprocess = false;
	
	/// <summary>
	/// Supplies the network-availability flag and the cached server JSON text used by
	/// DownloadMachine and isFirstMachineWithFirstVersion.
	/// </summary>
	public NetworkStatus status;

	//Flag indicating the isSequence Process is Started
	private bool isProcessFinished = false;

	/// <summary>
	/// Base folder for the graphic bundle. Reset sets it to the persistent path; machine 1 may
	/// switch it to the streaming path. The two fields below follow the same rule for the main math
	/// bundle and the mini-game file.
	/// </summary>
	private string assetmodelpath;
	private string maingamemodelpath;
	private string minigamemathmodelpath;

	public MachineDownLoader(int targetMachine)
	{
		// Paths are reset first, so every instance starts on the persistent path.
		Reset();
		machineNumber = targetMachine;

		fld = new FileDownLoader(this);
		// Creating an empty record when none exists means the read below always finds a file.
		if (!File.Exists(FilePath.versioncontrolpath + machineNumber + ".json"))
		{
			FileOperation.WriteStringToFile(string.Empty, FilePath.versioncontrolpath + machineNumber + ".json");
		}

		string jsonstring = FileOperation.ReadStringFromFile(FilePath.versioncontrolpath + machineNumber + ".json");

		slotVersion = new SlotVersionFileParser(jsonstring);

		status = new NetworkStatus();

		// A failure event for this machine clears wholeprocess, and a connection break raises such
		// a failure for this machine.
		EventManager.DownloadingEvent += EventManager_DownloadingEvent;
		ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
	}

	private void ServerEvents_CONNECTION_BREAK()
	{
		// Reacts only while at least one downloader is registered. It shows the network-failure
		// popup and fires the failure event that EventManager_DownloadingEvent handles.
		if(GameController.downloaders != null && GameController.downloaders.Count>0)
		{
			Logger.UnityLog("Download ServerEvents_CONNECTION_BREAK");
			GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
			EventManager.Downloading(machineNumber, false);
		}
	}

	private void EventManager_DownloadingEvent(int machineType, bool success)
	{
		// Success events and failures reported for other machines leave the state unchanged.
		if (!success)
		{
			if (machineType == machineNumber)
			{
				wholeprocess = false;
				return;
			}
		}
	}

	/// <summary>
	/// Once a download has started, downloading stays true, so from then on the getter runs
	/// AllProcessFinished and reports wholeprocess; before that it returns false.
	/// </summary>
	public bool Downloading
	{
		get
		{
			if (downloading)
			{
				AllProcessFinished();
				return wholeprocess;
			}
			return downloading;
		}
	}

	public static bool IsMachineDownloaded(int machineNumber)
	{
		// Machines 1 and 2 always count as downloaded.
		if ((machineNumber == 1 ) || (machineNumber == 2))
		{
			return true;
		}
		if (File.Exists(FilePath.versioncontrolpath + machineNumber + ".json"))
		{
			string jsonstring = FileOperation.ReadStringFromFile(FilePath.versioncontrolpath + machineNumber + ".json");
                
			// Any other machine needs a non-empty record, plus both the graphic and the main math
			// .unity3d files for its current versions under versioncontrolpath. The mini-game file
			// is not checked. The getters throw if the record has no entry for this machine.
			if ((jsonstring != null) && (jsonstring.Trim().Length > 0))
			{
				SlotVersionFileParser slotVersion
					= new SlotVersionFileParser(jsonstring);
				return File.Exists(FilePath.versioncontrolpath + slotVersion.getCurrentAssetVersion(machineNumber) + ".unity3d")&&
					File.Exists(FilePath.versioncontrolpath +  slotVersion.getCurrentGameMathModel(machineNumber) + ".unity3d");
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Deletes the current graphic and math .unity3d files, the mini-game .txt file and the record
	/// itself. It returns true whenever the record existed, even an empty one, and false when there
	/// is no record.
	/// </summary>
	public static bool DeleteMachine(int machineNumber)
	{
		if (File.Exists(FilePath.versioncontrolpath + machineNumber + ".json"))
		{
			string jsonstring = FileOperation.ReadStringFromFile(FilePath.versioncontrolpath + machineNumber + ".json");

			if ((jsonstring != null) && (jsonstring.Trim().Length > 0))
			{
				SlotVersionFileParser slotVersion
					= new SlotVersionFileParser(jsonstring);
				
				if (File.Exists(FilePath.versioncontrolpath + slotVersion.getCurrentAssetVersion(machineNumber) + ".unity3d"))
				{
					File.Delete(FilePath.versioncontrolpath + slotVersion.getCurrentAssetVersion(machineNumber) + ".unity3d");
				}
				if (File.Exists(FilePath.versioncontrolpath +  slotVersion.getCurrentGameMathModel(machineNumber) + ".unity3d"))
				{
					File.Delete(FilePath.versioncontrolpath +  slotVersion.getCurrentGameMathModel(machineNumber) + ".unity3d");
				}
				if (File.Exists(FilePath.versioncontrolpath +  slotVersion.getCurrentMiniMathModelVersion(machineNumber) + ".txt"))
				{
					File.Delete(FilePath.versioncontrolpath +  slotVersion.getCurrentMiniMathModelVersion(machineNumber) + ".txt");
				}
				File.Delete(FilePath.versioncontrolpath + machineNumber + ".json");
			}
			else
			{
				File.Delete(FilePath.versioncontrolpath + machineNumber + ".json");
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Downloads the machine.
	/// </summary>
	/// <returns>The machine.</returns>
	public bool DownloadMachine()
	{
		// Online, it returns false for machine 1 on its first set, true when it starts a download
		// or one is already running, and false otherwise. Offline, it returns true only when the
		// record lacks graphic or math versions, and it starts nothing.
		SlotVersion currentmachine = slotVersion.getSlotbyMachineNumber(machineNumber);

		// A completed earlier run is detected here first, so wholeprocess is cleared before the
		// checks below read it.
		AllProcessFinished();

		if (status.getNetworkStatus())
		{
				
			// For machine 1 this call also sets the bundle paths, and it may write the record.
			if (isFirstMachineWithFirstVersion())
			{
				return false;
			}
			// getServer parses the cached server text; with no text it returns null, which
			// IsUpdateAvailable treats as an update.
			if (IsUpdateAvailable(status.getServer()) && !wholeprocess)
			{					
				downloading = true;
				wholeprocess = true;
				// This class is not a MonoBehaviour, so the coroutine is hosted by
				// CoroutineStarter.Instance.
				CoroutineStarter.Instance.StartCoroutine(DownloadFile());
				return true;
			}
			if (!wholeprocess)
			{
				return false;
			}
			return true;
		}
			
		if (isFirstMachineWithFirstVersion())
		{
			return false;
		}
		if ((currentmachine != null) && (currentmachine.assetversions.Count > 0) && 
			(currentmachine.mathversions.Count > 0))
		{
			return false;
		}
			
		return true;
	}
		
	/// <summary>
	/// Extracting file process
	/// </summary>
	/// <returns><c>true</c>, if machine was extracted, <c>false</c> otherwise.</returns>
	public bool ExtractMachine()
	{
		// Only checks that the record has an entry for this machine; nothing is extracted here.
		SlotVersion currentmachine = slotVersion.getSlotbyMachineNumber(machineNumber);
			
		if (currentmachine == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks whether all process has been finished
	/// </summary>
	/// <returns><c>true</c>, if process finished was alled,<c>false</c> otherwise.</returns>
	public bool AllProcessFinished()
	{
		// Completion needs all four FileDownLoader flags. The removal from
		// GameController.downloaders repeats on every call once the flags are set. The return
		// value is false after completion and also before any start.
		if (fld.isAssetProcessed && fld.isMiniGameProcessed && fld.isMathProcessed && fld.isFileWriteProcessed)
		{
			wholeprocess = false;
			Logger.UnityLog("All Process Finished");
			GameController.downloaders.Remove(this);
		}
		return wholeprocess;
	}

	public string GetBundlePath()
	{
		// Path plus the current version name, with no extension added. It assumes the record has
		// an entry for this machine, as does GetMainMathPath.
		return assetmodelpath + slotVersion.getSlotbyMachineNumber(machineNumber).currentassetversion;
	}

	public string GetMainMathPath()
	{
		return maingamemodelpath + slotVersion.getSlotbyMachineNumber(machineNumber).currentmathmodelversion;
	}

	public string GetMiniGameMathPath()
	{
		// An empty string signals that the machine has no current mini-game file.
		if (string.IsNullOrEmpty(slotVersion.getSlotbyMachineNumber(machineNumber).CurrentMiniMathModel))
		{
			return string.Empty;
		}
		return minigamemathmodelpath + slotVersion.getSlotbyMachineNumber(machineNumber).CurrentMiniMathModel;
	}

	IEnumerator DownloadFile()
	{
		isProcessFinished = false;
			
		isExtract = true;
		//Check whether the object is in the machine list so that it leaves version as 0 if it exist
		slotVersion.AddMachine(machineNumber);
			
		serverJson = new ServerJsonFile(machineNumber);

		// AddMachine above guarantees an entry, so currentmachine is not null here.
		SlotVersion currentmachine = slotVersion.getSlotbyMachineNumber(machineNumber);

		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("User-Agent", "slots-android");
		// With null post data, WWW sends a GET to the machine's assets URL with the given header.
		WWW ww = new WWW(serverJson.getJSONURL(), null, header);

		// Suspends the coroutine until the request completes.
		yield return ww;

		// On a network error it shows the popup, fires the failure event and clears wholeprocess,
		// so DownloadMachine may try again.
		if (ww.error != null)
		{
			Logger.UnityLog("Error 4 : "+ww.error);
			GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
			EventManager.Downloading(machineNumber, false);
			wholeprocess = false;
			yield break;
		}
		else
		{
			JSONObject ob = new JSONObject(ww.text);
			// A reply with no elements is treated as a network failure.
			if (ob.Count <= 0)
			{
				GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
				EventManager.Downloading(machineNumber, false);
				wholeprocess = false;
				yield break;
			}

		Logger.UnityLog ("Data : " + ww.text);

		// Fills the graphic, math and mini-game entries; a bundle type missing from the reply gets
		// version 0.
		serverJson.ServerJSONParse(ww.text);
				
			// If all three server names are already in the record, this writes the record and
			// marks every flag done before any download is considered.
			InitiallyWriteCurrrentVersion(currentmachine);
				
			//Asset download
			if ((serverJson.assetversion.version != 0) && (
				!SlotUtils.isMatch(currentmachine.assetversions, serverJson.assetversion.filename))
			    && !AssetDownLoad())
			{
				// Reached only when the server lists a graphic bundle the record lacks and
				// AssetDownLoad found too little space. Because the && operator short-circuits,
				// AssetDownLoad runs only for a missing bundle.
				Logger.UnityLog("Error 5 :  Not enough space");
				GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_SPACE);
				EventManager.Downloading(machineNumber, false);
				wholeprocess = false;
					
				yield break;
			}
			if (((serverJson.assetversion.version != 0) && (
				SlotUtils.isMatch(currentmachine.assetversions, serverJson.assetversion.filename))) 
			    || (serverJson.assetversion.version == 0))
			{
				// The graphic bundle counts as processed when the record already lists it or the
				// server offers none.
				fld.isAssetProcessed = true;
			}
			//math model download
			if ((serverJson.mathversion.version != 0) 
			    	&& (!SlotUtils.isMatch(currentmachine.mathversions, serverJson.mathversion.filename)))
			{
				// Unlike the graphic bundle, the math bundle starts with no space check.
				MathVersionDownLoad();
			}
			if (((serverJson.mathversion.version != 0) && SlotUtils.isMatch(currentmachine.mathversions, serverJson.mathversion.filename))
			   || (serverJson.mathversion.version == 0))
			{
				fld.isMathProcessed = true;
			}
				
			//Minigame bundle download
			if ((serverJson.miniversion.version != 0) && (!SlotUtils.isMatch(currentmachine.minigameversions, serverJson.miniversion.filename)))
			{
				// Starts the mini-game download with no space check.
				MiniDownLoad();
			}
			// The mini-game flag is set when its file is already recorded; the next check sets it
			// when the server offers no mini-game bundle.
			if ((serverJson.miniversion.version != 0) && SlotUtils.isMatch(currentmachine.minigameversions, serverJson.miniversion.filename))
			{
				fld.isMiniGameProcessed = true;
			}
			if (serverJson.miniversion.version == 0)
			{
				fld.isMiniGameProcessed = true;
			}

			// When nothing had to be downloaded, the write flag is set here and the run finishes
			// at once.
			if (fld.isAssetProcessed && fld.isMathProcessed && fld.isMiniGameProcessed)
			{
				fld.isFileWriteProcessed = true;
				AllProcessFinished();

			}
				
			// Runs again after the downloads start. The record is written only if all three names
			// are listed by then.
			InitiallyWriteCurrrentVersion(currentmachine);
		}
	}


	/// <summary>
	/// Determines whether the machine needs a download: no record or server data yet, or a server bundle not installed or not current.
	/// </summary>
	public bool IsUpdateAvailable(ServerJsonFile serverjson)
	{
		// Returns true when the record has no entry for this machine or there is no server data,
		// and true when the server's graphic name is not in the record. Otherwise it compares the
		// current names for graphic and math, adding the mini-game name only when the server
		// offers a mini-game bundle. Example: the record lists Graphics1_v2 but its current name
		// is Graphics1_v1, and the server names Graphics1_v2, so the result is true.
		SlotVersion currentmachine = slotVersion.getSlotbyMachineNumber(machineNumber);
			
		if (currentmachine != null && serverjson != null)
		{
			if (!(SlotUtils.isMatch(currentmachine.assetversions, serverjson.assetversion.filename)))
			{
				return true;
			}
			else
			{
				if (serverjson.miniversion.version != 0)
				{
					if (!(string.Equals(currentmachine.currentassetversion, serverjson.assetversion.filename)
						&& string.Equals(currentmachine.CurrentMiniMathModel, serverjson.miniversion.filename)
					    && string.Equals(currentmachine.currentmathmodelversion, serverjson.mathversion.filename)))
					{
						return true;
					}
				}
				else
				{
					if (!(string.Equals(currentmachine.currentassetversion, serverjson.assetversion.filename)
					      && string.Equals(currentmachine.currentmathmodelversion, serverjson.mathversion.filename)
					      ))
					{
						return true;
					}
				}
			}
		}
		else
		{
			return true;
		}			
		return false;
	}

	/// <summary>
	/// Determines whether this instance is first machine version control.
	/// </summary>
	/// <returns><c>true</c> if this instance is first machine version control; otherwise, <c>false</c>.</returns>
	public bool isFirstMachineWithFirstVersion()
	{
		// Only machine 1 can return true. serverJson is replaced by the status's cached server
		// text, which is null when no text is cached.
		if (machineNumber == 1)
		{

			var currentmachine = slotVersion.getSlotbyMachineNumber(machineNumber);
			
			serverJson = status.getServer();

			if (status.SERVERJSONTEXT != null)
				serverJson.ServerJSONParse(status.SERVERJSONTEXT);

			// Moves each path to the streaming folder whose server file name matches the first
			// set.
			FirstMachineVersionURLOperation();
				
			if (currentmachine == null)
			{
				// With no record entry, seeds one with the first set, writes the record, marks all
				// flags done and switches every path to the streaming folder.
				currentmachine = new SlotVersion(1);				
				currentmachine.assetversions = new List<string>();			   
				currentmachine.assetversions.Add("Graphics1_v1");					
				currentmachine.mathversions = new List<string>();					
				currentmachine.mathversions.Add("m1_v1");					
				currentmachine.minigameversions = new List<string>();					
				currentmachine.minigameversions.Add("Mini1_v1");			
				currentmachine.currentassetversion = "Graphics1_v1";				
				currentmachine.currentmathmodelversion = "m1_v1";					
				currentmachine.CurrentMiniMathModel = "Mini1_v1";	
				slotVersion.slotversions.Add(currentmachine);					
				slotVersion.WriteJsonString(slotVersion.slotversions, machineNumber);

				fld.isAssetProcessed = fld.isMathProcessed = fld.isMiniGameProcessed = fld.isFileWriteProcessed = true;

				switchStreamingPath();
				return true;
			}
			else if (serverJson != null)
			{

				// The server offers exactly the first set, so the current names are updated and no
				// download is needed.
				if (serverJson.assetversion.filename == "Graphics1_v1"
				   && serverJson.mathversion.filename == "m1_v1"
				   && serverJson.miniversion.filename == "Mini1_v1")
				{
					InitiallyWriteCurrrentVersion(currentmachine);
					return true;
				}
			}
			else if (currentmachine.currentassetversion == "Graphics1_v1"
			         && currentmachine.currentmathmodelversion == "m1_v1"
			         && currentmachine.CurrentMiniMathModel == "Mini1_v1"
			         && serverJson == null)
			{
				// No server data and the record already on the first set, so the streaming copies
				// are used.
				switchStreamingPath();
				return true;
			}

		}
			
		// Any other machine, or a newer version of machine 1, falls through so the caller goes on
		// to the normal update check.
		return false;
	}

	//Write Current Version 
	private void InitiallyWriteCurrrentVersion(SlotVersion currentmachine)
	{
		// A version of 0 means the server did not list that bundle, so the current name stays
		// unchanged.
		if (serverJson.assetversion.version != 0)
		{
			currentmachine.currentassetversion = serverJson.assetversion.filename;
		}

		if (serverJson.mathversion.version != 0)
		{
			currentmachine.currentmathmodelversion = serverJson.mathversion.filename;
		}

		if (serverJson.miniversion.version != 0)
		{
			currentmachine.CurrentMiniMathModel = serverJson.miniversion.filename;
		}

        // The record is written and all flags marked done only when every server file name is
        // already in the matching list.
        if (
			(SlotUtils.isMatch(currentmachine.assetversions, serverJson.assetversion.filename))

			&& (SlotUtils.isMatch(currentmachine.mathversions, serverJson.mathversion.filename))

			&& (SlotUtils.isMatch(currentmachine.minigameversions, serverJson.miniversion.filename))
		)
		{
			slotVersion.WriteJsonString(slotVersion.slotversions, machineNumber);
			fld.isAssetProcessed = fld.isMathProcessed = fld.isMiniGameProcessed = fld.isFileWriteProcessed = true;
		}
	}
		
	void MathVersionDownLoad()
	{

        // Saves the main math bundle as maingamemodelpath + file name + ".unity3d".
        CoroutineStarter.Instance.StartCoroutine(
		fld.MathLoadURL(slotVersion,
			SLOTVERSIONMODE.MATHMODE,
			machineNumber,
			serverJson.mathversion.filename,
			serverJson.mathversion.downloadurl,
			maingamemodelpath + serverJson.mathversion.filename + ".unity3d"));
	}

	bool AssetDownLoad()
	{
		// Bytes divided by 1,048,576 give megabytes: for example, 5,242,880 bytes gives 5.0.
		fileSize = Math.Round(serverJson.assetversion.filesize / 1.048576E+006, 2);

		// Allows the download only when the size is at most three times
		// AndroidUtility.GetFileSize(); for example, 5.0 needs a value of at least about 1.67.
		bool hasSpace = fileSize <= AndroidUtility.GetFileSize() * 3;

		if (hasSpace)
		{
			CoroutineStarter.Instance.StartCoroutine(
				fld.AssetLoadURL(slotVersion, SLOTVERSIONMODE.ASSETMODE,
					machineNumber,
					serverJson.assetversion.filename,
					serverJson.assetversion.downloadurl,
					assetmodelpath + serverJson.assetversion.filename + ".unity3d"));
		}

		NGUIDebug.Log("Download flag : " + hasSpace);
		return hasSpace;
	}
		
	void MiniDownLoad()
	{
		// The mini-game file is saved with a .txt extension, which DeleteMachine also uses.
		CoroutineStarter.Instance.StartCoroutine(
		fld.MiniLoadURL(slotVersion,SLOTVERSIONMODE.MINIGAMEMODE, 
		                machineNumber,
		                serverJson.miniversion.filename, 
		                serverJson.miniversion.downloadurl, 
		               minigamemathmodelpath + serverJson.miniversion.filename + ".txt"));
	}


	public int CompareTo(MachineDownLoader other)
	{
		// Ascending by machine number.
		return machineNumber.CompareTo(other.machineNumber);
	}

	public void Reset()
	{
		// Points all three paths at the persistent folder.
		assetmodelpath = FilePath.persistentpath;
		maingamemodelpath = FilePath.persistentpath;
		minigamemathmodelpath = FilePath.persistentpath;
	}
	public void switchStreamingPath()
	{
		// Points all three paths at the first machine's streaming folder.
		assetmodelpath = FilePath.first_machine_android_streaming_path;
		maingamemodelpath = FilePath.first_machine_android_streaming_path;
		minigamemathmodelpath = FilePath.first_machine_android_streaming_path;
	}

	public void FirstMachineVersionURLOperation()
	{
		// Changes only the paths whose server name matches the first set; the other paths keep
		// their current value.
		if (serverJson != null)
		{
			if (serverJson.assetversion.filename == "Graphics1_v1")
			{
				assetmodelpath = FilePath.first_machine_android_streaming_path;
			}
				
			if (serverJson.mathversion.filename == "m1_v1")
			{
				maingamemodelpath = FilePath.first_machine_android_streaming_path;
			}
				
			if (serverJson.miniversion.filename == "Mini1_v1")
			{
				minigamemathmodelpath = FilePath.first_machine_android_streaming_path;
			}
		}
	}
}
