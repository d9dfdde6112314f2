/*
 * Drives the bottom bar of the slot screen: it shows bet, total bet, payline count, winnings,
 * multiplier and free spins left, and passes button presses to the bet, paytable and collectible
 * handlers. Labels change through EventManager events subscribed in Awake and removed in
 * OnDestroy, each carrying a boxed value. Button handlers act only when no commands are queued or
 * running, the reels are not spinning and the game is in neither auto nor free spin. The scene
 * object is cached statically so the static show, hide and reel-bonus calls can reach it.
 */
using UnityEngine;

public class BottomPanelScript : MonoBehaviour
{
    [SerializeField]
    public UILabel WinningCoinsLabelText = null;
    [SerializeField]
    public UILabel BetLabel = null;
    [SerializeField]
    public UILabel PayLineNoLabel = null;
    [SerializeField] public UILabel TotalBetLabel = null;
    [SerializeField] public UILabel MultiplierLabel = null;
    [SerializeField]
    public UILabel FreeSpinLeftLabelInTween = null;
    [SerializeField] public TweenAlpha ReelBonus = null;
    GameObject TransparentBg = null;
    static GameObject BottomButtonPanel_go;
    int PayLineNo;
    [SerializeField]
    public GameObject EarnCoinsButton=null;
    public UIAnchor RightAnchorObj;
    public GameObject freeSpinLeft;
    // Use this for initialization
    private void Awake()
    {
        BottomButtonPanel_go = gameObject;
        // Cached before TotalBet below, which multiplies by it when not all paylines are active.
        PayLineNo = Model.Machine.SlotMachineBase.paylineCount;
        TotalBet(EconomyManager.betPerLine); //bet caching is used here .. especially for free games
        TransparentBg = GameObject.Find("TransparentBgView");

        // Removal in OnDestroy works with new delegate instances because delegates compare equal
        // by target and method.
        EventManager.WinningCoinsEvent += new EventHandle(WinningCoins);
        EventManager.MultiplierCountEvent += new EventHandle(ChangeMultiplier);
        EventManager.FreeSpinCountEvent += new EventHandle(FreeSpinLeft);
        EventManager.TotalBetEvent += new EventHandle(TotalBet);
        EventManager.UIInGameLoadedEvent += new _EventHandler(DeactiveTransparentBg);
    }

    private void Start()
    {
        PayLineNo = Model.Machine.SlotMachineBase.paylineCount; //payline caching is used here .. especially for free games
        PayLineNoLabel.text = PayLineNo.ToString();
        // The anchor positions itself against the camera of this object's parent.
        RightAnchorObj.uiCamera = transform.parent.camera;
        SlotMachineFactory.PlaySound(GameController.ControllerInstance.MachineType);
    }

    void OnEnable()
    {
        
    }

    public void CollectiblesButton()
    {
       

			GameStatesTypes gameState = GameController.ControllerInstance.GameStates;
			if(CommandQueue.queue.Count <= 0 && CommandQueue.isRunning == false
				&& GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning 
				&& gameState != GameStatesTypes.AutoSpin
				&& gameState != GameStatesTypes.FreeSpin) {

				CollectibleDialogBox.Activate ();
			}
    }

    void ChangeMultiplier(object multiplier)
    {
        MultiplierLabel.text = multiplier.ToString();
    }

    void FreeSpinLeft(object freeSpinCount)
    {
        FreeSpinLeftLabelInTween.text = freeSpinCount.ToString();
    }

    public static void DeactiveBottomPanel()
    {
        BottomButtonPanel_go.SetActive(false);
    }

    public void BetIncrease()
    {
		GameStatesTypes gameState = GameController.ControllerInstance.GameStates;

        // Bet changes are also refused while any awarded free spins remain.
        if (GameController.ControllerInstance.currentfreeSpinsRewardedCount <= 0 
			&& CommandQueue.queue.Count <= 0
			&& CommandQueue.isRunning == false
			&& GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning 
			&& gameState != GameStatesTypes.AutoSpin
			&& gameState != GameStatesTypes.FreeSpin)
        {
            BetHandler.OnBetIncreased(GameController.ControllerInstance.MachineType);
            BetDialogueBox.Activate();
        }
    }

    public void BetDecrease()
    {
		GameStatesTypes gameState = GameController.ControllerInstance.GameStates;

        if (GameController.ControllerInstance.currentfreeSpinsRewardedCount <= 0 
			&& CommandQueue.queue.Count <= 0
			&& CommandQueue.isRunning == false
			&& GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning 
			&& gameState != GameStatesTypes.AutoSpin
			&& gameState != GameStatesTypes.FreeSpin)
        {
            BetHandler.OnBetDecreased(GameController.ControllerInstance.MachineType);
            // From a hidden box, Activate shows it with the plus icon and sets its flag.
            // DecreaseBetDimond then takes its second branch, swaps to the minus icon and clears
            // the flag, so the box stays up showing minus.
            BetDialogueBox.Activate();
            BetDialogueBox.DecreaseBetDimond();
        }
    }

    public static void ActiveBottomPanel()
    {
        BottomButtonPanel_go.SetActive(true);
    }

    private void WinningCoins(object winningCoins)
    {
        WinningCoinsLabelText.text = winningCoins.ToString();
    }

    private void TotalBet(object bet)
    {
        this.BetLabel.text = bet.ToString();
        // The argument must be a boxed float; unboxing any other numeric type throws
        // InvalidCastException.
        float betPerLine = (float)bet;
        if (Model.Machine.SlotMachineBase.AllPaylines == false)
        {
            // The total bet is lines times bet per line, so 20 lines at 0.5 gives 10; with all
            // paylines on, the bet per line is shown as the total.
            this.TotalBetLabel.text = (PayLineNo * betPerLine).ToString();
        }
        else
        {
            this.TotalBetLabel.text = betPerLine.ToString();
        }
    }

    void DeactiveTransparentBg()
    {
        TransparentBg.SetActive(false);
    }

    public void ActivePayTable()
    {
		GameStatesTypes gameState = GameController.ControllerInstance.GameStates;
			if(CommandQueue.queue.Count <= 0 && CommandQueue.isRunning == false
				&& GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning 
				&& gameState != GameStatesTypes.AutoSpin
				&& gameState != GameStatesTypes.FreeSpin) {

				PayTable.Activate();
		}
    }

    public static void ActiveFairyReelBonus()
    {
        BottomPanelScript BPS = BottomButtonPanel_go.GetComponent<BottomPanelScript>();
        BPS.ReelBonus.PlayForward();
        // The free-spin counter is hidden while the reel bonus tween shows, but only during free
        // spin.
        if (GameController.ControllerInstance.GameStates == GameStatesTypes.FreeSpin)
        {
            BPS.freeSpinLeft.SetActive(false);
        }
    }

    public static void DeactiveFairyReelBonus()
    {
        BottomPanelScript BPS = BottomButtonPanel_go.GetComponent<BottomPanelScript>();
        BPS.ReelBonus.PlayReverse();
        // The counter comes back if either the current state or the special entry state is free
        // spin.
        if (GameController.ControllerInstance.GameStates == GameStatesTypes.FreeSpin  || GameController.ControllerInstance.specialGameEntryState == GameStatesTypes.FreeSpin)
        {
            BPS.freeSpinLeft.SetActive(true);
        }
    }

    public void ShowAdd()
    {
    }

    void OnDestroy()
    {
        EventManager.MultiplierCountEvent -= new EventHandle(ChangeMultiplier);
        EventManager.FreeSpinCountEvent -= new EventHandle(FreeSpinLeft);
        EventManager.WinningCoinsEvent -= new EventHandle(WinningCoins);
        EventManager.TotalBetEvent -= new EventHandle(TotalBet);
        EventManager.UIInGameLoadedEvent -= new _EventHandler(DeactiveTransparentBg);

        // After this the static show, hide and reel-bonus calls have no object to act on until
        // another instance runs Awake.
        BottomButtonPanel_go = null;
    }
}
