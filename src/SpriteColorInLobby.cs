using UnityEngine;

/// <summary>
/// Sprite color in lobby, Set the UI for multiplier and tween in the free-spin.
/// </summary>
public class SpriteColorInLobby : MonoBehaviour {

    /// <summary>
    /// The state of the free-spin.
    /// </summary>
	string FreeSpinState;
	
    /// <summary>
    /// The multiplier state.
    /// </summary>
	string MultiplierState;
	
    /// <summary>
    /// The multiplier object.
    /// </summary>
	public GameObject MultiplierObj;
	
    /// <summary>
    /// The free spin tween object.
    /// </summary>
	public GameObject FreeSpinTweenObj;
	
    /// <summary>
    /// The bet.
    /// </summary>
	public GameObject BetObject;
	
    /// <summary>
    /// The total bet.
    /// </summary>
	public GameObject TotalBetObject;
	
    /// <summary>
    /// The simple user interface.
    /// </summary>
	public GameObject SimpleUi;


    void Awake ()
    {
        // Subscribed in Awake and removed in OnDestroy, so the handlers stay attached while this
        // object is inactive.
        EventManager.FreeSpinEndEvent += ChangeUiInFreeSpinEnd;
        EventManager.FreeSpinStartEvent += ChangeUiInFreeSpinStart;
        EventManager.UIInGameLoadedEvent += LoadFirstTimeUiColorInLobby;
    }

    /// <summary>
    /// "Free-Spin-End" Event.
    /// Set the UI for all flag to be false.
    /// </summary>
	void ChangeUiInFreeSpinEnd()
    {
        MultiplierObj.SetActive(false);
        BetObject.SetActive(true);
        TotalBetObject.SetActive(true);
        FreeSpinTweenObj.SetActive(false);
    }

    /// <summary>
    ///"Free-Spin-Start" Event.
    ///When started, set the current value to be active.
    /// </summary>
	void ChangeUiInFreeSpinStart()
    {
        // FreeSpinState is null until the in-game UI loaded event fires, so a free spin starting
        // before that changes nothing.
        if (FreeSpinState == "TweenFreeSpin")
        {
            FreeSpinTweenObj.SetActive(true);
        }
        else if (FreeSpinState == "BottomFreeSpin")
        {
            TotalBetObject.SetActive(false);
        }
        // The multiplier hides the bet display; FreeSpinEnd puts it back.
        if (MultiplierState == "Multiplier")
        {
            BetObject.SetActive(false);
            MultiplierObj.SetActive(true);
        }
    }

    
    /// <summary>
    /// "In-Game-UI-Loaded" Event.
    /// Set the Flag for different machines.
    /// </summary>
    void LoadFirstTimeUiColorInLobby()
    {
        SetUiFlag();
        FreeSpinState = MultiplierState = null;
        if (GameController.ControllerInstance.MachineType == MachineType.Roman)
        {
            FreeSpinState = "TweenFreeSpin";
            MultiplierState = "Multiplier";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Pirate)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Arabian)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Racing)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Egyptian)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.BurlesqueController)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.SnowPrincess)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Underwater)
        {
            FreeSpinState = "TweenFreeSpin";
            MultiplierState = "Multiplier";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Casino)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.JungleMadness)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Sports)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Cities)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Gladiator)
        {
            FreeSpinState = "TweenFreeSpin";
            MultiplierState = "Multiplier";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.Mayan)
        {
            FreeSpinState = "TweenFreeSpin";
        }
        else if (GameController.ControllerInstance.MachineType == MachineType.KillerCats)
        {
            FreeSpinState = "TweenFreeSpin";
        }
    }

    /// <summary>
    /// Sets the UI flag.
    /// </summary>
    void SetUiFlag()
    {
        SimpleUi.SetActive(true);
    }
	
	/// <summary>
	/// Raises the destroy event.
	/// Removeall the event listeners.
	/// </summary>
	void OnDestroy()
	{
		EventManager.FreeSpinEndEvent -= ChangeUiInFreeSpinEnd;
        EventManager.FreeSpinStartEvent -= ChangeUiInFreeSpinStart;
        EventManager.UIInGameLoadedEvent -= LoadFirstTimeUiColorInLobby;
	}
}
