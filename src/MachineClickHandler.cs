/*
 * Handles one lobby machine tile. Its machine number is the text before the first '_' in the
 * parent's name, so "4_Tile" gives 4. The tile shows a locked, download-needed or ready state. A
 * short click loads the machine through GameController. A press released after more than 0.5 real
 * seconds offers to delete a downloaded machine other than numbers 1 and 2. Download progress
 * comes from the shared GameController.downloaders list, through DownloadingEvent and a
 * FixedUpdate poll. The static isLoadingMachine is shared by all tiles, so one click blocks every
 * tile until it is reset.
 */
using UnityEngine;
using System;
using System.Collections;

public class MachineClickHandler : MonoBehaviour
{
	
	public GameObject UnlockLevelLabelGO;
	private UILabel UnlockLevelLabel;
	public GameObject DownLoadIcon;
	public GameObject LockTexture;
	public UISprite MachineTranparency;
	public UISprite ProgressBar;

	static bool isLoadingMachine = false;
	bool MachineUnlockFlag = false;
	bool isDownloading = false;
	int machineNumber;
	bool progressBarActivated = false;
	int downloaderIndex;

	/// <summary>
	/// Set by a long press. OnClick skips launching while it is true, and the popup's confirm or
	/// cancel clears it.
	/// </summary>
	private bool longPressed;
	private float _longClickDuration = 0.5f;
	private float _lastPress = -1f;

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			_lastPress = Time.realtimeSinceStartup;
		}
		else if ((Time.realtimeSinceStartup - _lastPress) > _longClickDuration)
		{
			longPressed = true;
			if (MachineDownLoader.IsMachineDownloaded(machineNumber) && machineNumber != 1 && machineNumber != 2)
			{
				GeneralPopUp.ShowPopUp(PopUpConstants.DELETE_MACHINE, () => 
				{
					longPressed = false;
					if (MachineDownLoader.DeleteMachine(machineNumber))
					{
						// Start runs again to refresh the tile's visuals after the deletion.
						Start();
					}
					GeneralPopUp.instance.SetActive(false);
				}, () =>
				{
					longPressed = false;
					GeneralPopUp.instance.SetActive(false);
				}, machineNumber);
			}
			else
			{
				longPressed = false; // already deleted case
			}
		}
	}

	void OnClick()
	{
		if (!longPressed)
		{
			LevelButtonClicked();
		}
	}

	void Awake()
	{
		EventManager.DownloadingEvent += OnDownloadingStart;
	}

	void Start()
	{
		if (UnlockLevelLabelGO != null && UnlockLevelLabel == null)
			UnlockLevelLabel = UnlockLevelLabelGO.GetComponentInChildren<UILabel>();
		
		string[] machinenumber = transform.parent.name.Split('_');
		machineNumber = int.Parse(machinenumber[0]);
		MachineUnlockFlag = EconomyManager.IsMachineUnLocked((MachineType)machineNumber);
		
		if (UnlockLevelLabelGO != null)
		{
			if (!MachineUnlockFlag)
			{
				UnlockLevelLabel.text = "Level " + EconomyManager.data.MachineUnlock_Prettified[(MachineType)machineNumber];
			}
			else
			{
				UnlockLevelLabel.text = string.Empty;
				UnlockLevelLabelGO.SetActive(false);
			}
		}
		
		DownLoadIcon.SetActive(false);
		
		if (!MachineUnlockFlag)
		{
			LockTexture.SetActive(true);
			MachineTranparency.color = new Color(1f, 1f, 1f, 0.7f);
		}
		else if (MachineDownLoader.IsMachineDownloaded(machineNumber))
		{
			DownLoadIcon.SetActive(false);
			LockTexture.SetActive(false);
			MachineTranparency.color = new Color(1f, 1f, 1f, 1f);
		}
		else if (MachineUnlockFlag)
		{
			LockTexture.SetActive(false);
			DownLoadIcon.SetActive(true);
			MachineTranparency.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			LockTexture.SetActive(true);
			MachineTranparency.color = new Color(1f, 1f, 1f, 0.7f);
		}
		// Restores the progress bar when a download for this machine is already running, for
		// example when the lobby is reopened.
		OnDownloadingStart(machineNumber, true);
	}
	
	void OnEnable()
	{
		isLoadingMachine = false;
	}

	void LevelButtonClicked()
	{
		if (!isLoadingMachine && MachineUnlockFlag && !isDownloading)
		{
			isLoadingMachine = true;
			Audiomanager.Audio.PlaySfx(SFX.Machine_Select);
			// if freeSpins is not gifted by anyone
			if (!Constants.CheckGiftedFreeSpins)
			{
				// When the gifts dialog's choose-a-machine panel is open, the gifted free-spin
				// count goes with the machine; otherwise -1 is passed.
				if (CollectGiftsDialogBox.CollectGifts_go.GetComponent<CollectGiftsDialogBox>().chooseAmachine.gameObject.activeInHierarchy)
				{
					GameController.SetMachine((MachineType)machineNumber, EconomyManager.freeSpinsGifted);
				}
				else
				{
					GameController.SetMachine((MachineType)machineNumber,-1);
				}
			}
			else // freeSpins is gifted from Facebook
			{
				// Facebook-gifted spins are fixed at 3.
				EconomyManager.freeSpinsGifted = 3;
				GameController.SetMachine((MachineType)machineNumber, EconomyManager.freeSpinsGifted);
			}
			GoogleAnalytics.gaInstance.TrackEvent("Slots Screen", ((MachineType)machineNumber).ToString() + " Machine Clicked");
		}
	}

	public void ShowDownloadingBar()
	{
		progressBarActivated = true;
		ProgressBar.transform.parent.gameObject.SetActive(true);
		DownLoadIcon.SetActive(false);
	}

	public void HideDownloadingBar()
	{
		Debug.Log("HideDownloadingBar");
		MachineTranparency.color = new Color(1f, 1f, 1f, 1f);
		progressBarActivated = false;
		ProgressBar.transform.parent.gameObject.SetActive(false);
		// The screen stays awake while any download remains in the list.
		if (GameController.downloaders.Count > 0)
		{
			CoroutineStarter.StopSleep();
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			CoroutineStarter.StartSleep();
		}
	}

	IEnumerator GoOnSleep()
	{
		yield return new WaitForSeconds(5);
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// Every tile receives every DownloadingEvent, so each one clears isLoadingMachine and the
	/// spinner. Only the tile whose number matches looks for its active downloader. On success it
	/// shows the bar. On failure it restores the download icon, dims the tile and removes the
	/// entry, and the break ends the loop right after that removal.
	/// </summary>
	void OnDownloadingStart(int machine, bool success)
	{
		isLoadingMachine = false;
		MachineLoading.Activate(false);
		if (machineNumber == machine)
		{
			for (int i = 0; i < GameController.downloaders.Count; i++)
			{
				if (GameController.downloaders[i].machineNumber == this.machineNumber && GameController.downloaders[i].Downloading)
				{
					if (success)
					{
						isDownloading = true;
						ShowDownloadingBar();
						downloaderIndex = i;
					}
					else
					{
						isDownloading = false;
						Logger.UnityLog("Downloading Hide 2");
						HideDownloadingBar();
						DownLoadIcon.SetActive(true);
						MachineTranparency.color = new Color(1f, 1f, 1f, 0.7f);
						GameController.downloaders.Remove(GameController.downloaders[i]);
					}
					break;
				}
			}
		}
	}

	public void FixedUpdate()
	{
		if (progressBarActivated)
		{
			float percent = 0;
			
			// The index is looked up again each step because removals shift list positions. If no
			// entry matches, the bar shows 0.
			for (int i = 0; i < GameController.downloaders.Count; i++)
			{
				if (GameController.downloaders[i].machineNumber == this.machineNumber)
				{
					downloaderIndex = i;
					percent = GameController.downloaders[downloaderIndex].fld.progress;
					break;
				}
			}
						
			ProgressBar.fillAmount = percent;
			if (GameController.downloaders.Count > 0 && !GameController.downloaders[downloaderIndex].Downloading)
			{
				Logger.UnityLog("Downloading Hide 1");
				HideDownloadingBar();
				isDownloading = false;
				NGUIDebug.Log("Download Complete");
			}
		}
	}

	void OnDestroy()
	{
		EventManager.DownloadingEvent -= OnDownloadingStart;
		isLoadingMachine = false;
	}
}
