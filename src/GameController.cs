/*
 * Owns the one active slot controller and drives machine loading as static coroutines. SetMachine
 * clears statics and swaps the controller, moving every event subscription from the old instance
 * to the new one. It then records any rewarded free spins and starts the machine's loader. The
 * Set* coroutines wait for the GamePlay scene load before building the reel, mini game and UI.
 * LoadGame polls three flags set by the "loaded" events, then hides the loading screen, sets the
 * bet and resumes any pending free-spin or bonus state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Cloud.Analytics;
using Network;
using Network.Data;

/// <summary>
/// Game controller is the one which gets initialized at the start of the App.
/// Game controller will also initialize a specific slot controller depending upon the machine loaded.
/// Game Controller will load and unload machines
/// </summary>
public class GameController : MonoBehaviour {

    /// <summary>
    /// Every event handler registered below is bound to this instance, so replace it only through
    /// SetMachine, which unhooks the old one first.
    /// </summary>
    public static ControllerAbstract ControllerInstance;
	/// <summary>
	/// The async load of the GamePlay scene. SetMachine sets it to null, and yielding null in Unity
	/// waits just one frame, so the Set* coroutines do not block when no scene load is pending.
	/// </summary>
	private static AsyncOperation levelLoad;

	/// <summary>
	/// Shared list searched by machine number. OnlineMachineLoader reuses an existing entry or
	/// appends a new one.
	/// </summary>
	public static BetterList<MachineDownLoader> downloaders = new BetterList<MachineDownLoader> ();

	/// <summary>
	/// Set by the UIInGameLoaded, MiniGameLoaded and ReelLoaded handlers. LoadGame clears them
	/// after initialization so the next load waits again.
	/// </summary>
	public static bool miniGameLoaded = false,
						uiInGameLoaded = false,
						reelLoaded = false;

	/// <summary>
	/// Sets the given slot machine type
	/// </summary>
	/// <param name="iMachineType">I machine type.</param>
	static public void SetMachine( MachineType iMachineType, int freeSpinsRewarded = -1 )
	{
		levelLoad = null;
		Model.Machine.SlotMachineBase.ResetStatics();
		EconomyManager.saveData.GetFBData ();

		// Must run while ControllerInstance still refers to the old controller. Its -= calls build
		// delegates from that instance, and a delegate for the new instance would not match the
		// old subscriptions.
		if (ControllerInstance != null) {
            DeRegisterEvents();
		}

		ControllerInstance = SlotMachineFactory.CreateController(iMachineType);
        // Registered only after the new controller exists, so the spin events reach the new
        // instance.
        RegisterEvents();

		// -1 means no rewarded spins. Otherwise the total and the remaining counters start equal,
		// for example 10 and 10.
		if (freeSpinsRewarded != -1) {
			ControllerInstance.freeSpinsRewardedCount = freeSpinsRewarded;
			ControllerInstance.currentfreeSpinsRewardedCount = freeSpinsRewarded;
		}
		// Started but not awaited, so SetMachine returns while the machine is still loading.
		CoroutineStarter.Instance.StartCoroutine (SlotMachineFactory.GetMachineLoader (iMachineType).LoadMachine (iMachineType));

		UnityAnalytics.CustomEvent(Constants.CustomEvents.MachinePlayed.ToString(),
						new System.Collections.Generic.Dictionary<string, object>()
										{
				{"Machine", iMachineType.ToString()},
				{"Level", EconomyManager.currentLevel}

        });
	}

	static public void OnSplashLoaded()
	{
		CoroutineStarter.Instance.StartCoroutine (LoadGame ());
		levelLoad  = Application.LoadLevelAsync("GamePlay");
	}

	/// <summary>
	/// Loads the slot machine.
	/// </summary>
	/// <returns>The slot machine.</returns>
	static public IEnumerator LoadSlotMachine( MachineType iMachineType )
	{
	    // Unlike SetMachine, this coroutine waits until the loader finishes.
	    yield return CoroutineStarter.Instance.StartCoroutine(SlotMachineFactory.GetMachineLoader(iMachineType).LoadMachine(iMachineType));
    }

	private static void MiniGameLoaded()
	{
		miniGameLoaded = true;
	}

	private static void UIInGameLoaded()
	{
		uiInGameLoaded = true;
	}

	private static void ReelLoaded()
	{
		reelLoaded = true;
	}

	static public bool isShowingLoadingScreen {
		get ;
		set ;
	}

	/// <summary>
	/// Each flag is polled every 0.3 s. Because each loop checks only its own flag, the three
	/// events may arrive in any order.
	/// </summary>
	private static IEnumerator LoadGame()
	{

        while (!uiInGameLoaded)
        {
            yield return new WaitForSeconds(0.3f);
        }

        while (!miniGameLoaded)
        {
            yield return new WaitForSeconds(0.3f);
        }

        while (!reelLoaded)
        {
            yield return new WaitForSeconds(0.3f);
        }

        EventManager.HideLoadingScreen();

        // The second argument is true only while rewarded free spins remain.
        BetHandler.SetBetCurrentMachine(ControllerInstance.MachineType, 
			ControllerInstance.currentfreeSpinsRewardedCount > 0);

        InitializeSlotMachine ();
		isShowingLoadingScreen = false;
		miniGameLoaded = false;
		uiInGameLoaded = false;
		reelLoaded = false;
    }

    public static IEnumerator SetInGameUI(InGameUIServerData data)
    {
	    // Waits for the scene, then one more second before looking up the object named
	    // "ViewController".
	    yield return levelLoad;
	    yield return new WaitForSeconds (1);
        ControllerInstance.View = GameObject.Find("ViewController").GetComponent<ViewControllerScript>();
        ControllerInstance.View.InstantiateUiObjects(data);
    }

    public static IEnumerator SetSlotMachineView(ReelData data)
	{
		yield return levelLoad;
		yield return new WaitForSeconds (1);
        GameObject reel = Instantiate (data.reel) as GameObject;
        reel.name = "Reel";
    }

    public static IEnumerator SetMiniGame(MiniGameServerData data)
	{
		yield return levelLoad;
        
        // Unlike the reel and UI setup, this adds no extra one-second delay after the scene load.
        CoroutineStarter.Instance.StartCoroutine(ControllerInstance.LoadMiniGame(data));
    }

    /// <summary>
    /// Starts idle in normal spin, then resumes at most one special mode, checked in this order:
    /// rewarded free spins, then saved free spins on this same machine, then a won bonus game on
    /// this same machine.
    /// </summary>
    private static void InitializeSlotMachine()
    {
        ControllerInstance.spinStates = SpinStatesTypes.Idle;
        ControllerInstance.GameStates = GameStatesTypes.NormalSpin;

        if (ControllerInstance.freeSpinsRewardedCount > 0)
        {
            ControllerInstance.ActiveFreeSpinDialogBox(ControllerInstance.freeSpinsRewardedCount);
            CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
        }
        else if (EconomyManager.saveData.currentFreeSpins > 0 && EconomyManager.saveData.freeSpinMachine == ControllerInstance.MachineType)
        {
            ControllerInstance.LoadLastSavedFS();
        }
        else if (EconomyManager.saveData.bonusGameWinned && EconomyManager.saveData.bonusMachine == ControllerInstance.MachineType)
        {
            Logger.UnityLog("Bonus Game Started");
            ControllerInstance.GameStates = GameStatesTypes.MiniGame;
            ControllerInstance.ActiveBonusDialogBox();
            CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
            
        }

    }

    static void RegisterEvents()
    {
        EventManager.SpinButtonClickedEvent += new _EventHandler(ControllerInstance.OnSpinClicked);
        EventManager.SpinCompletedEvent += new _EventHandler(ControllerInstance.OnSpinCompleted);
        EventManager.SpinButtonLongEvent += new _EventHandler(ControllerInstance.OnSpinLongPressed);
        EventManager.ReelSpinningStoppedEvent += new _EventHandler(ControllerInstance.ReelSpinningStopped);
        EventManager.UIInGameLoadedEvent += new _EventHandler(UIInGameLoaded);
        EventManager.MiniGameLoadedEvent += new _EventHandler(MiniGameLoaded);
        EventManager.ReelLoadedEvent += new _EventHandler(ReelLoaded);
        EventManager.SpinMathProcessEvent += new _EventHandler(WinTypeHandler.SetWinType);

        ControllerInstance.ControllerInitialized(true);
    }

    static void DeRegisterEvents()
    {
        // Each new _EventHandler compares equal to the one added in RegisterEvents because both
        // share the same target and method, so -= removes that subscription.
        EventManager.SpinButtonClickedEvent -= new _EventHandler(ControllerInstance.OnSpinClicked);
        EventManager.SpinCompletedEvent -= new _EventHandler(ControllerInstance.OnSpinCompleted);
        EventManager.SpinButtonLongEvent -= new _EventHandler(ControllerInstance.OnSpinLongPressed);
        EventManager.ReelSpinningStoppedEvent -= new _EventHandler(ControllerInstance.ReelSpinningStopped);
        EventManager.UIInGameLoadedEvent -= new _EventHandler (UIInGameLoaded);
        EventManager.MiniGameLoadedEvent -= new _EventHandler (MiniGameLoaded);
        EventManager.ReelLoadedEvent -= new _EventHandler(ReelLoaded);
        EventManager.SpinMathProcessEvent -= new _EventHandler(WinTypeHandler.SetWinType);

        ControllerInstance.ControllerInitialized(false);
    }
}
