using UnityEngine;
using System.Collections;
using Network;

public class OnlineMachineLoader : IMachineLoader
{

    /// <summary>
    /// A machine that is not downloaded only starts a download here and returns; loading happens on
    /// a later call, once IsMachineDownloaded reports true.
    /// </summary>
    public IEnumerator LoadMachine(MachineType iMachineType)
    {
        bool downloaded = MachineDownLoader.IsMachineDownloaded((int)iMachineType);

        int machineIndex = (int)iMachineType; int downloaderIndex = -1; bool containsDownloader = false;

        //checking for existing downloader
        for (int a = 0; a < GameController.downloaders.Count; a++)
        {
            if (GameController.downloaders[a].machineNumber == machineIndex)
            {
                downloaderIndex = a;
                containsDownloader = true;
                break;
            }
        }

        //Creating new downloader if not existing
        if (!containsDownloader)
        {
            GameController.downloaders.Add(new MachineDownLoader(machineIndex));
            downloaderIndex = GameController.downloaders.Count - 1;
            yield return new WaitForSeconds(0.2f);
        }

        //Checking if machine is already downloaded.
        if (!downloaded) //machine is not downloaded
        {
            //Downloading
            if (GameController.downloaders[downloaderIndex].DownloadMachine())
            {
                // machine started downloading.
                EventManager.Downloading((int)iMachineType, true);
                Debug.Log("Download Start");
                yield break;
            }
        }
        // A machine that did not start downloading, or whose versions cannot be read, cannot load.
        if (!downloaded || !GameController.downloaders[downloaderIndex].ExtractMachine())
        {
            EventManager.Downloading((int)iMachineType, false);
            yield break;
        }
        EventManager.ShowLoadingScreen (iMachineType);
        Audiomanager.Audio.StopMusic(Music.LobbyMusic);
        GameController.isShowingLoadingScreen = true;
        //Loading machine cause machine has already been downloaded.
        LoadDownloadedMachine(iMachineType);
        yield return null;
    }

    private void LoadDownloadedMachine(MachineType machine)
	{

   		//finding the right downloader and extracting.
   		var downloaderIndex = -1;
		for (var a = 0; a < GameController.downloaders.Count; a++)
		{
			if (GameController.downloaders[a].machineNumber != (int)machine)
				continue;
			downloaderIndex = a;
			break;
		}

		// If extraction fails, the downloader stays in the list and nothing loads.
		if (!GameController.downloaders[downloaderIndex].ExtractMachine()) return;
		
		var isEmptyMinigame = false;
		
		// The bundle and main math files use the .unity3d extension. An empty mini-game path marks
		// a machine with no bonus game math.
		var bundlePath = GameController.downloaders[downloaderIndex].GetBundlePath() + ".unity3d";
		var mathPath = GameController.downloaders[downloaderIndex].GetMainMathPath() + ".unity3d";
		var miniGamePath = GameController.downloaders[downloaderIndex].GetMiniGameMathPath();
		
		if (string.IsNullOrEmpty(miniGamePath)) isEmptyMinigame = true;
		else miniGamePath += ".txt";

		//deleting the downloader.
		GameController.downloaders.Sort();

		for (var a = 0; a < GameController.downloaders.Count; a++)
		{
			if (GameController.downloaders[a].machineNumber != (int)machine)
				continue;
			GameController.downloaders.RemoveAt(a);
			break;
		}

		//loading the machine by finding the correct file paths.
		CoroutineStarter.Instance.StartCoroutine(new BundleManager().LoadBundleFromFileAsync(bundlePath, mathPath, miniGamePath, isEmptyMinigame));
    }
}
