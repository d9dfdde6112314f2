/*
 * Fetches content files with Unity's WWW, sending each request with a fixed User-Agent header.
 * Each of the three loaders downloads one URL and writes the bytes to the given path through
 * FileOperation. AddServerJson then records the new version for the chosen mode in the version
 * parser, writes its JSON and sets the matching processed flag. When build scene 2 is loaded, it
 * also tells the owning MachineDownLoader that processing has finished. On failure a loader logs,
 * shows a network-failure popup and raises EventManager.Downloading with false; only the asset
 * loader tracks progress and stops a stalled transfer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SlotNetwork
{
	[System.Serializable]
	public class FileDownLoader
	{
		/// <summary>
		/// AddServerJson sets these true after a successful download of the matching mode; only the
		/// constructor sets them false here.
		/// </summary>
		public bool isMathProcessed;
		public bool isMiniGameProcessed;
		public bool isAssetProcessed;
		public bool isFileWriteProcessed;
		public float progress;
		MachineDownLoader _machineDownLoader;
		/// <summary>
		/// Stall-detection state: LastProgress is the highest progress seen, and startTime is the
		/// Time.time when it last rose.
		/// </summary>
		float startTime;
		float LastProgress;
		bool isFailed;
		
		public FileDownLoader(MachineDownLoader _machineDownLoader)
		{
			this._machineDownLoader = _machineDownLoader;
			isAssetProcessed = 
				isMathProcessed = 
					isMiniGameProcessed = 
						isFileWriteProcessed = false;
		}	

		/// <summary>
		/// A transfer counts as stalled when progress is above 0 but has not risen for more than 10
		/// seconds; for example, progress stuck at 0.4 since time 20 fails after time 30. It then
		/// sets isFailed, which AssetLoadURL checks right after this call. Progress stuck at 0 is
		/// never treated as a stall.
		/// </summary>
		void ProgressDoOperation (int machinenumber, float prog)
		{
			if (prog > 0) 
			{
				if(prog > LastProgress)
				{
					LastProgress = prog;
					startTime = Time.time;
				}
				else
				{
					if (Time.time - startTime > 10) 
					{
						Logger.UnityLog("Error 1 : ProgressDoOperation ");
						GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
						EventManager.Downloading(machinenumber, false);
						isFailed = true;
					}
				}
			}
		}
		
		public IEnumerator AssetLoadURL (ParsersClasses.SlotVersionFileParser slotVersion, SLOTVERSIONMODE vermode, int machinenumber, string versionName, string downloadurl, string writepath)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			var headers = new Dictionary<string, string>();
			headers.Add("User-Agent", "slots-android");
			WWW www = new WWW (downloadurl,null,headers);
			bool iserror = false;
			// Reset for each download, so an earlier stall does not abort this transfer.
			isFailed = false;
			LastProgress = 0;
			while (!www.isDone) {
				// An error reported while the request is still running ends the coroutine at once,
				// without writing a file.
				if(!string.IsNullOrEmpty(www.error))
				{
					iserror = true;
					Logger.UnityLog("Error 2 : " + www.error);
					GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
					EventManager.Downloading(machinenumber, false);
					yield break;
				}
				
				progress = www.progress;
				ProgressDoOperation(machinenumber, progress);
				if(iserror || isFailed == true)
				{
					
					yield break;
				}
				else
				{
					yield return null;
				}
			}
			
			yield return www;
			
			if (www.isDone && string.IsNullOrEmpty(www.error)) 
			{
				progress = 1;
				// WriteByteToFile passes writepath through PathForDocumentsFile unchanged, so it
				// must already be a full path.
				FileOperation.WriteByteToFile (www.bytes, writepath);
				AddServerJson (slotVersion, vermode, machinenumber, versionName);
			}
			else
			{
				Logger.UnityLog("Error 2 : " + www.error);
				GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
				EventManager.Downloading(machinenumber, false);
			}
			www.Dispose ();
		}
		
		public IEnumerator MathLoadURL (ParsersClasses.SlotVersionFileParser slotVersion, SLOTVERSIONMODE vermode, int machinenumber, string versionName, string downloadurl, string writepath)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("User-Agent", "slots-android");
			WWW www = new WWW (downloadurl,null,headers);
			// Unlike AssetLoadURL, this waits for the whole transfer by yielding the WWW, so there
			// is no progress update or stall check.
			yield return www;
			
			if (www.error != null) 
			{
				Logger.UnityLog("Error 2 : " + www.error);
				GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
				EventManager.Downloading(machinenumber, false);
				yield break;
			}
			
			if (www.isDone) 
			{
				FileOperation.WriteByteToFile (www.bytes, writepath);
				AddServerJson (slotVersion, vermode, machinenumber, versionName);
			}
			www.Dispose ();
		}
	
		public IEnumerator MiniLoadURL (ParsersClasses.SlotVersionFileParser slotVersion, SLOTVERSIONMODE vermode, int machinenumber, string versionName, string downloadurl, string writepath)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			var headers = new Dictionary<string, string>();
			headers.Add("User-Agent", "slots-android");
			WWW www = new WWW (downloadurl,null,headers);
			yield return www;
					
			if (www.error != null) 
			{
				// Same flow as MathLoadURL; only the log label differs.
				Logger.UnityLog("Error 3 : " + www.error);
				GeneralPopUpSingle.ShowPopUp(PopUpConstants.DOWNLOAD_FAIL_NET);
				EventManager.Downloading(machinenumber, false);
				yield break;
			}
			
			if (www.isDone) 
			{
				FileOperation.WriteByteToFile (www.bytes, writepath);
				AddServerJson (slotVersion, vermode, machinenumber, versionName);
			}
			www.Dispose ();
		}
		
		/// <summary>
		/// Each mode branch records the version and writes the JSON. The write after the branches
		/// runs for every mode, so even an unmatched mode rewrites the JSON and sets
		/// isFileWriteProcessed.
		/// </summary>
		void AddServerJson (ParsersClasses.SlotVersionFileParser slotVersion, SLOTVERSIONMODE vermode, int machinenumber, string versionName )
		{
			if(vermode == SLOTVERSIONMODE.ASSETMODE) 
			{
				slotVersion.AddAssetVersions (machinenumber, versionName);
				slotVersion.WriteJsonString (slotVersion.slotversions, machinenumber);
				isAssetProcessed = true;
			}
			
			if(vermode == SLOTVERSIONMODE.MATHMODE) 
			{
				Debug.Log("MATH MODEL ******************************************************");
				slotVersion.AddMathVersion (machinenumber, versionName);
				slotVersion.WriteJsonString (slotVersion.slotversions, machinenumber);
				isMathProcessed = true;
			}
			
			if(vermode == SLOTVERSIONMODE.MINIGAMEMODE) 
			{
				Debug.Log("MINIGAME MODE *********************************************************");
				slotVersion.AddMiniGameAssetVersions (machinenumber, versionName);
				slotVersion.WriteJsonString (slotVersion.slotversions, machinenumber);
				isMiniGameProcessed = true;
			}
		
			slotVersion.WriteJsonString (slotVersion.slotversions, machinenumber);
			isFileWriteProcessed = true;
			
			// Completion reaches MachineDownLoader only while the scene at build index 2 is the
			// loaded level.
			if(Application.loadedLevel == 2)
			{
				_machineDownLoader.AllProcessFinished();
			}
		}
	}
}
