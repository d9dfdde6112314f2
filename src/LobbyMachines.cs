/*
 * Tracks whether a lobby machine's download is in progress so a progress bar flag can follow it.
 * On loading level 0 it looks up the downloader for its machine number, and FixedUpdate clears the
 * flag once that download stops.
 */
using UnityEngine;

public class LobbyMachines : MonoBehaviour
{

    public int machineNumber;

    public bool progressBarActivated;

    private int downloaderIndex;

    public void ShowDownloadingBar()
    {
        progressBarActivated = true;
    }

    public void HideDownloadingBar()
    {
        progressBarActivated = false;
    }

    public void LockMachine()
    {

    }

    public void UnlockMachine()
    {

    }

    public void DisableMachine()
    {

    }

    public void EnableMachine()
    {

    }

    public void OnLevelWasLoaded(int level)
    {
        if (level == 0)
        {
            // If several downloaders match and are downloading, the last one found is tracked.
            for (int i = 0; i < GameController.downloaders.Count; i++)
            {
                if (GameController.downloaders[i].machineNumber == machineNumber)
                {
                    if (GameController.downloaders[i].Downloading)
                    {
                        ShowDownloadingBar();
                        downloaderIndex = i;
                    }
                }
            }
        }
    }

    public void FixedUpdate()
    {
        if (progressBarActivated)
        {
            // downloaderIndex is only set when OnLevelWasLoaded finds a match.
            if (!GameController.downloaders[downloaderIndex].Downloading)
            {
                HideDownloadingBar();
            }
        }
    }
}
