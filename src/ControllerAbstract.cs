/*
 * Base controller for one slot machine. It drives a spin from the bet to the result and moves play
 * between normal spins, free spins, a bonus mini-game, level-up and double-up. Most steps are
 * queued on CommandQueue as actions that receive a completion callback, and several methods run
 * them by starting CommandQueue.StartExecution as a coroutine. The spin step keeps its callback
 * until ReelSpinningStopped calls it, and the bonus step keeps its callback until MiniGameOver
 * calls it. Shared state lives in static members of SlotMachineBase, EconomyManager and its
 * saveData, while GameStates and spinStates here change through ChangeGameState and
 * ChangeSpinState. Subclasses supply spin input, sounds and the free-spin and auto-spin loops
 * through the abstract members.
 */
using Facebook;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Network.Data;
using Model.Machine;
using Game.SlotGame.Server;

public abstract class ControllerAbstract
{
    /// <summary>
    /// Completion callback of the queued spin step, stored by SpinTheReel and called in
    /// ReelSpinningStopped so the queue can move on once the reels stop.
    /// </summary>
    private Action callBack;
    /// <summary>
    /// Completion callback of the queued bonus step, stored before MiniGameStart and called in
    /// MiniGameOver; MiniGameOver therefore expects ActiveBonusDialogBox's queue to have reached
    /// that step.
    /// </summary>
    private Action miniGameCallBack;
    private MachineType machineType;
    public SlotMachine currentMachine;
    public ViewControllerScript View;
    public ReelSpinningManager spinningManager;
    public GameStatesTypes GameStates;
    /// <summary>
    /// Records that a free-spin session was interrupted by level-up or a bonus game, so
    /// ReturnFromLevelUp and ActiveGameScreen resume FreeSpin instead of NormalSpin and then set
    /// this back to Disabled.
    /// </summary>
    public GameStatesTypes specialGameEntryState;
    public SpinStatesTypes spinStates = SpinStatesTypes.None;
    public bool showLevelUpWonned;
    protected bool showFreeSpinWonned;
    protected bool showMiniGameWonned;
    public bool freeSpinRetrigger = false;
    /// <summary>
    /// Only reset to 0 in this class, at the start of a charged spin.
    /// </summary>
    protected float cascading_totalWinnedCoins = 0;
    /// <summary>
    /// While above zero, spins are not charged and UpdateData records no bet, the same as in
    /// FreeSpin state.
    /// </summary>
    public int freeSpinsRewardedCount;
    public int currentfreeSpinsRewardedCount;
    public int AutoSpinCount = 0;

    public MachineType MachineType
    {
        get { return machineType; }
        set { machineType = value; }
    }

    public MathModelServerData mathData
    {
        get;
        protected set;
    }

    public PoolManager pool
    {
        get { return spinningManager.manager.pool; }
    }

    /// <summary>
    /// Win texts keyed by payline number; SpinTheReel resets every entry before each spin.
    /// </summary>
    public Dictionary<int, AnimatedText> animatedTexts = new Dictionary<int, AnimatedText>();
    public bool checkFreeSpin = true;
    /// <summary>
    /// Last payline whose text was shown, so repeated symbol animations on one payline show its
    /// text only once; -1 means none since the last spin.
    /// </summary>
    int previousPayline = -1;

    public abstract void OnSpinClicked();

    public abstract void FreeSpinner();

    public abstract void AutoSpinner();

    public abstract void SpinController();

    public abstract void OnSpinCompleted();

    public abstract void OnSpinLongPressed();

    protected abstract void PlayReelSound();

    public virtual void ControllerInitialized(bool initialized)
    {

    }

    /// <summary>
    /// Plays the symbol's animation every time, but shows a payline's text only when the payline
    /// differs from the previous call and has an entry in animatedTexts.
    /// </summary>
    public virtual void PlaySymbolWinAnim(int symbolPointer, int symbolNumber, int paylineNo)
    {
        pool.PlayAnimation(symbolPointer);
        if (previousPayline != paylineNo && animatedTexts.Count > 0 && animatedTexts.ContainsKey(paylineNo))
        {
            previousPayline = paylineNo;
            animatedTexts[paylineNo].Show();
        }
    }

    /// <summary>
    /// The saved free-spin math model is used only while saved free spins remain on this same
    /// machine type; otherwise the machine is set up with model 0.
    /// </summary>
    public void SetMathModelNetwork(MathModelServerData data)
    {
        mathData = data;
        int freeSpinModel = 0;
        if (EconomyManager.saveData.currentFreeSpins > 0
            && EconomyManager.saveData.freeSpinMachine == machineType)
        {
            freeSpinModel = EconomyManager.saveData.freeSpinMathModel;
        }
        currentMachine.Setup(data, freeSpinModel);
    }

    /// <summary>
    /// A mini-game with a named bundle is loaded through MiniGameController; without one, the
    /// loaded event fires at once so callers waiting for it are not left waiting.
    /// </summary>
    public virtual IEnumerator LoadMiniGame(MiniGameServerData data)
    {
        if (data.bundleData != null && data.bundleData.name != null && data.bundleData.name.Length > 0)
        {
            CoroutineStarter.Instance.StartCoroutine(MiniGameController.Instance.loadMiniGames(data));
        }
        else
        {
            EventManager.MiniGameLoaded();
        }
        yield return null;
    }

    /// <summary>
    /// Runs when the reels stop: checks for near-bankruptcy, checks for a level clear, releases the
    /// queued spin step and then records the spin.
    /// </summary>
    public virtual void ReelSpinningStopped()
    {
        // The coin check is skipped while bankruptcy is already flagged, during free spins and
        // when the spin won free spins or either mini-game.
        if (!Game.SlotGame.Server.PlayerLocalData.IsBankrupt && GameStates != GameStatesTypes.FreeSpin && SlotMachineBase.freeSpinWinnedCount == 0 && !SlotMachineBase.miniGameWinned && !SlotMachineBase.minigame2Winned)
        {
            // Flags bankruptcy when the balance cannot cover ten more bets; with 400 coins and a
            // total bet of 50, 400 - 500 is below zero, so the dialog is queued.
            if ((EconomyManager.totalCoins <= 0 || ((EconomyManager.totalCoins - (10 * BetHandler.totalBet) < 0))))
            {
                PlayerLocalData.IsBankrupt = true;
                CommandQueue.AddAction(new Action<Action>((Action bankruptcyCallBack) =>
                {
                    OutOfCoinsDialogbox.Activate("ALMOST OUT OF COINS!", bankruptcyCallBack);
                }));
            }
        }
        LevelHandler.CheckLevelClear();
        // Calling the stored callback lets CommandQueue continue with the action queued after the
        // spin.
        if (callBack != null)
        {
            this.callBack();
        }
        // Free spins, won or gifted, and cascade re-spins are not counted as bets.
        UpdateData(GameStates != GameStatesTypes.FreeSpin && freeSpinsRewardedCount <= 0 && SlotMachineBase.freshSpin);
    }

    /// <summary>
    /// freshSpin is false for a follow-up spin such as a cascade, which must not fire the
    /// start-spin event or charge the bet again.
    /// </summary>
    public void SpinTheReel(bool freshSpin = true)
    {
        InGameJackpot.instance.Hide();

        var StartSpin = new Action<Action>((callBack) =>
        {
            // Nothing in this loop removes keys itself, so it ends only when Reset takes each
            // entry out of animatedTexts.
            while (animatedTexts.Count > 0)
            {
                int payline = -1;
                foreach (int key in animatedTexts.Keys)
                {
                    payline = key;
                    break;
                }
                animatedTexts[payline].Reset();
            }
            // Cleared so the first payline shown after this spin always shows its text.
            previousPayline = -1;
            spinningManager.manager.paylineGenerator.DisableLines();
            if (!SlotMachineBase.isCascading && freshSpin)
            {
                EventManager.StartSpin();
            }
            // Stored so ReelSpinningStopped can tell a charged spin from a follow-up when it calls
            // UpdateData.
            SlotMachineBase.freshSpin = freshSpin;
            StarSymbolValueChanger.TriggerUpdateDiamondSymbolEvent();
            currentMachine.Spin();
            PlayReelSound();
            CoroutineStarter.Instance.StartCoroutine(currentMachine.CheckMathProcessCompleted());
            BetDialogueBox.DeactivateBetDialogueBox();
            Audiomanager.Audio.ReelSoundPlay();
            // Kept until ReelSpinningStopped, so the queue waits for the reels to stop before
            // running the next action.
            this.callBack = callBack;
            // Charges the bet only outside free spins and rewarded spins, and only for a fresh
            // spin or when no cascade is running; the win display and the cascade total are
            // cleared and XP is added in proportion to the bet.
            if (GameStates != GameStatesTypes.FreeSpin && freeSpinsRewardedCount <= 0)
            {
                if (!SlotMachineBase.isCascading || freshSpin)
                {
                    EventManager.ChangeWinningCoins(0);
                    cascading_totalWinnedCoins = 0;
                    StarAwardManager.ShowStar(new Vector3(0, 0, 0));
                    EconomyManager.totalCoins -= BetHandler.totalBet;
                    EconomyManager.ChangeXp(BetHandler.totalBet * EconomyManager.betToXpRatio);
                    EventManager.ChangeTotalCoins(EconomyManager.totalCoins, -1, 50);
                }
            }
        });
        CommandQueue.AddAction(StartSpin, 0, 0);
        CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
    }

    /// <summary>
    /// Bet is reported as 0 unless updateTotalBet is true. A coins value of 0 means "use this
    /// spin's win", which in free spins is multiplied; with a win of 100 and Multiplier 3, 300 is
    /// reported.
    /// </summary>
    public virtual void UpdateData(bool updateTotalBet, float coins = 0)
    {
        float bet = BetHandler.totalBet;
        if (!updateTotalBet)
            bet = 0;
        else
            EconomyManager.totalBets += BetHandler.totalBet;

        if (coins == 0)
        {
            coins = SlotMachineBase.winnedCoins;
            if (GameStates == GameStatesTypes.FreeSpin)
            {
                coins *= SlotMachineBase.Multiplier;
            }
        }

        // The server report is skipped when offline or not logged in, but the local statistics
        // below are still updated and saved.
        if (API.IsInternetAvailable(false) && API.state == OnlineState.LOGGED_IN)
        {
            API.Request("slot.slotHandler.spinStatus", new object[] { bet, coins });
        }

        if (updateTotalBet)
        {
            EconomyManager.totalSpins++;
            EconomyManager.saveData.lvlSpins++;
            EconomyManager.coinsWon += coins;
            // Counts only the part of the bet not won back; a bet of 50 and a win of 20 add 30 to
            // coinsLost.
            if (SlotMachineBase.winnedCoins < BetHandler.totalBet)
            {
                EconomyManager.coinsLost += (BetHandler.totalBet - SlotMachineBase.winnedCoins);
            }
        }
        EconomyManager.SaveDataToFile(true);

        // The running statistics cover at most 100 counted spins and start over from zero once
        // that many are reached.
        if (EconomyManager.totalSpins >= 100)
        {
            EconomyManager.totalSpins = 0;
            EconomyManager.coinsWon = 0;
            EconomyManager.coinsLost = 0;
            EconomyManager.totalBets = 0;
        }
    }

    #region BonusGame

    /// <summary>
    /// Queues three steps in order: show the bonus entry dialog, hide it, then start the mini-game
    /// while holding its callback for MiniGameOver.
    /// </summary>
    public virtual void ActiveBonusDialogBox()
    {
        View.ChangeSpinButtonText();
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            BonusEntryDialogbox.Activate(callBack);
        }), 0, 85);
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            BonusEntryDialogbox.Deactivate(callBack);
        }), 3, 84);

        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            miniGameCallBack = callBack;
            MiniGameStart();
        }), 1, 83);
    }

    /// <summary>
    /// Restores the machine's own sound, leaves mini-game mode and resumes free spins if they were
    /// interrupted, otherwise normal spins, then restarts the queue.
    /// </summary>
    public virtual void ActiveGameScreen()
    {
        SlotMachineFactory.StopBonusSound(GameController.ControllerInstance.MachineType);
        SlotMachineFactory.PlaySound(GameController.ControllerInstance.MachineType);
        EventManager.MiniGameEnded();
        if (spinStates == SpinStatesTypes.None)
        {
            ChangeSpinState(SpinStatesTypes.Idle);
        }
        SlotMachineBase.miniGameWinned = false;
        if (specialGameEntryState == GameStatesTypes.FreeSpin)
        {
            specialGameEntryState = GameStatesTypes.Disabled;
            ChangeGameState(GameStatesTypes.FreeSpin);
            FreeSpinner();
        }
        else
        {
            ChangeGameState(GameStatesTypes.NormalSpin);
        }

        View.MiniGameStopped(0, 0, 0);

        CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
    }

    #endregion

    #region Freespin

    /// <summary>
    /// A retrigger queues only its own dialog and clears the flag; a first entry queues the entry
    /// dialog, its removal and, unless rewarded free spins are running, the choice dialog.
    /// </summary>
    public virtual void ActiveFreeSpinDialogBox(int freeSpinCount)
    {
        View.ChangeSpinButtonText();
        EventManager.ChangeFreeSpinCount(freeSpinCount);
        if (freeSpinRetrigger)
        {
            CommandQueue.AddAction(new Action<Action>((callBack) =>
            {
                FreeSpinRetriggerDialogBox.Activate(SlotMachineBase.freeSpinWinnedCount, callBack);
            }), 0, 62);
            freeSpinRetrigger = false;
            return;
        }
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            FreeSpinEntryDialogbox.Activate(callBack);
        }), 0, 62);
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            FreeSpinEntryDialogbox.Deactivate(callBack);
        }), 3, 61);
        if (freeSpinsRewardedCount <= 0)
        {
            ShowAnimalDialogueBox(freeSpinCount);
        }
    }

    /// <summary>
    /// The free-spin win total is reset to 0 here, before the choice dialog opens, so the session's
    /// winnings start from zero.
    /// </summary>
    protected virtual void ShowAnimalDialogueBox(int freeSpinCount)
    {
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            SlotMachineBase.FreeSpinWinnedCoins = 0;
            EventManager.ChangeWinningCoins(SlotMachineBase.FreeSpinWinnedCoins);
            ChooseAnimalDialogBox.Activate(freeSpinCount, -1, callBack);
        }), 1, 57);
    }

    /// <summary>
    /// Sets the machine back to math model 0 and multiplier 1 before returning to normal spins,
    /// undoing what SetFreeSpinVariables applied.
    /// </summary>
    public virtual void FreeSpinsReturnToGame()
    {
        EventManager.FreeSpinEnd();
        currentMachine.Setup(mathData, 0);
        SlotMachineBase.Multiplier = 1;
        ChangeGameState(GameStatesTypes.NormalSpin);
        ChangeSpinState(SpinStatesTypes.Idle);
    }

    /// <summary>
    /// The machine type and bet index are saved so LoadLastSavedFS can resume the session later;
    /// freeSpinCount keeps the starting count as the session total.
    /// </summary>
    public virtual void ChooseFreeSpinMode(int choice)
    {
        SetFreeSpinVariables(choice);
        EconomyManager.saveData.freeSpinMachine = MachineType;
        EconomyManager.saveData.freeSpinsBetIndex = EconomyManager.betIndex;
        SlotMachineBase.freeSpinCount = SlotMachineBase.CurrentFreeSpins;
        StartFreeSpinSpinning();

        string customEvent = Constants.CustomEvents.FreeSpinStart.ToString();

        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("Machine", currentMachine.ToString());
        eventDict.Add("Level", EconomyManager.currentLevel);
        UnityAnalytics.CustomEvent(customEvent, eventDict);
    }

    /// <summary>
    /// Only a choice of -1 changes anything here: math model 1, saved for resuming, with multiplier
    /// 1.
    /// </summary>
    protected virtual void SetFreeSpinVariables(int choice)
    {
        if (choice == -1)
        {
            currentMachine.Setup(mathData, 1);
            EconomyManager.saveData.freeSpinMathModel = 1;
            SlotMachineBase.Multiplier = 1;
        }
    }

    /// <summary>
    /// Restores the saved session, including the bet index, before StartFreeSpinSpinning so the
    /// resumed spins use the saved bet.
    /// </summary>
    public void LoadLastSavedFS()
    {
        SlotMachineBase.Multiplier = EconomyManager.saveData.freeSpinMultiplier;
        SlotMachineBase.CurrentFreeSpins = EconomyManager.saveData.currentFreeSpins;
        SlotMachineBase.freeSpinCount = EconomyManager.saveData.totalFreeSpins;
        SlotMachineBase.FreeSpinWinnedCoins = EconomyManager.saveData.freeSpinsWinnedCoins;
        EconomyManager.betIndex = EconomyManager.saveData.freeSpinsBetIndex;
        StartFreeSpinSpinning();
    }

    /// <summary>
    /// GameStates is set to FreeSpin before FreeSpinner runs, so the spins it starts are not
    /// charged.
    /// </summary>
    protected void StartFreeSpinSpinning()
    {
        ChangeGameState(GameStatesTypes.FreeSpin);
        EventManager.ChangeFreeSpinCount(SlotMachineBase.CurrentFreeSpins);
        EventManager.FreeSpinStart();
        ChangeSpinState(SpinStatesTypes.Idle);
        FreeSpinner();
    }

    public virtual void ActiveOutroFreeSpinDialogBox()
    {
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            UpdatedFreeSpinOutroDialogBox.Activate(SlotMachineBase.FreeSpinWinnedCoins, SlotMachineBase.freeSpinCount, callBack);
        }), 0, 62);
        CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
    }

    /// <summary>
    /// Shows the gifted free-spin count, then clears the gift count, the multiplier, the remaining
    /// spins and the win total once the dialog is up.
    /// </summary>
    public virtual void ActiveOutOfFreeSpinRewardedDB()
    {
        CommandQueue.AddAction(new Action<Action>((callBack) =>
        {
            UpdatedFreeSpinOutroDialogBox.Activate(SlotMachineBase.FreeSpinWinnedCoins, EconomyManager.freeSpinsGifted, callBack);
            EconomyManager.freeSpinsGifted = 0;
            SlotMachineBase.Multiplier = 1;
            SlotMachineBase.CurrentFreeSpins = 0;
            SlotMachineBase.FreeSpinWinnedCoins = 0;
        }), 0, 62);
        CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
    }

    #endregion

    /// <summary>
    /// Restarts the queue, then resumes free spins if the level-up interrupted them, otherwise
    /// returns to normal spins.
    /// </summary>
    public virtual void ReturnFromLevelUp()
    {
        CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
        if (spinStates == SpinStatesTypes.None)
        {
            ChangeSpinState(SpinStatesTypes.Idle);
        }
        LevelHandler.LevelUpped = false;
        if (specialGameEntryState == GameStatesTypes.FreeSpin)
        {
            specialGameEntryState = GameStatesTypes.Disabled;
            ChangeGameState(GameStatesTypes.FreeSpin);
            FreeSpinner();
        }
        else
        {
            ChangeGameState(GameStatesTypes.NormalSpin);
        }
    }

    /// <summary>
    /// Only a real level-up pauses play, keeping the payline display if it is showing and
    /// remembering a free-spin session; the dialog is shown in every case.
    /// </summary>
    public virtual void ShowLevelUp(Action a = null)
    {
        if (LevelHandler.LevelUpped)
        {
            if (spinStates != SpinStatesTypes.DisplayingPaylines)
            {
                ChangeSpinState(SpinStatesTypes.None);
            }
            if (GameStates == GameStatesTypes.FreeSpin)
            {
                specialGameEntryState = GameStatesTypes.FreeSpin;
            }
            ChangeGameState(GameStatesTypes.Disabled);
        }
        View.ChangeSpinButtonText();
        LevelUpDialogbox.Activate(EconomyManager.currentLevel, a);
    }

    /// <summary>
    /// Outside free spins the bonus win and machine are saved to file before the mini-game starts;
    /// the bet and bonus multiplier set its payout scale.
    /// </summary>
    public virtual void MiniGameStart()
    {
        if (specialGameEntryState != GameStatesTypes.FreeSpin)
        {
            EconomyManager.saveData.bonusGameWinned = true;
            EconomyManager.saveData.bonusMachine = MachineType;
            EconomyManager.SaveDataToFile(false);
        }
        int multiplier = GetBonusMultiplier();
        MiniGameController.Instance.startMiniGame(BetHandler.totalBet, multiplier);
        EventManager.MiniGameStarted();
        SlotMachineFactory.PlayBonusSound(GameController.ControllerInstance.MachineType);
        string customEvent = Constants.CustomEvents.MiniGameStart.ToString();
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("Machine", currentMachine.ToString());
        eventDict.Add("Level", EconomyManager.currentLevel);
        UnityAnalytics.CustomEvent(customEvent, eventDict);
    }

    /// <summary>
    /// Maps the bonus symbol count to a multiplier: 3 gives 1, 4 gives 5, 5 gives 10, and any other
    /// count gives 1.
    /// </summary>
    public virtual int GetBonusMultiplier()
    {
        int multiplier = 1;
        if (PayoutCalculation.currentBonusCount == 3)
        {
            multiplier = 1;
        }
        else if (PayoutCalculation.currentBonusCount == 4)
        {
            multiplier = 5;
        }
        else if (PayoutCalculation.currentBonusCount == 5)
        {
            multiplier = 10;
        }
        return multiplier;
    }

    /// <summary>
    /// Clears the saved bonus flag and releases the queued bonus step before adding the prize.
    /// </summary>
    public virtual void MiniGameOver(float iCoins, float iXP)
    {
        EconomyManager.saveData.bonusGameWinned = false;
        miniGameCallBack.Invoke();

        // A bonus game started from free spins adds to the free-spin total as well as to
        // totalCoins. ActiveGameScreen runs after this test, because it clears the entry state.
        if (specialGameEntryState == GameStatesTypes.FreeSpin)
        {
            SlotMachineBase.FreeSpinWinnedCoins += iCoins;
            EconomyManager.totalCoins += iCoins;
            EventManager.ChangeWinningCoins(SlotMachineBase.FreeSpinWinnedCoins);
        }
        else
        {
            EventManager.ChangeWinningCoins(iCoins);
            // With iCoins == 0 this reports the spin's own win, because UpdateData treats zero as "not
            // given".
            UpdateData(false, iCoins);
            EconomyManager.totalCoins += iCoins;
            EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0, 20);
            EconomyManager.SaveDataToFile(true);
        }
        ActiveGameScreen();
    }

    /// <summary>
    /// Switching to the current state logs and changes nothing; every case is empty here, so only
    /// the stored state changes.
    /// </summary>
    protected void ChangeSpinState(SpinStatesTypes toState)
    {
        if (spinStates != toState)
        {
            switch (toState)
            {
                case SpinStatesTypes.AutoSpinning:
                    break;
                case SpinStatesTypes.DisplayingPaylines:
                    break;
                case SpinStatesTypes.Idle:
                    break;
                case SpinStatesTypes.None:
                    break;
                case SpinStatesTypes.Spinning:
                    break;
                case SpinStatesTypes.SpinStopped:
                    break;
            }
            spinStates = toState;
        }
        else
        {
            Logger.UnityLog("State is same : " + toState);
        }
    }

    /// <summary>
    /// Side effects run only on an actual change. For AutoSpin, AutoSpinner runs before GameStates
    /// is updated, so it still sees the previous state.
    /// </summary>
    protected void ChangeGameState(GameStatesTypes toState)
    {
        if (GameStates != toState)
        {
            switch (toState)
            {
                case GameStatesTypes.AutoSpin:
                    AutoSpinner();
                    this.spinningManager.SetAutoSpinMode();
                    break;
                case GameStatesTypes.Disabled:
                    break;
                case GameStatesTypes.FreeSpin:
                    break;
                case GameStatesTypes.MiniGame:
                    ChangeSpinState(SpinStatesTypes.None);
                    EventManager.HidePaylines();
                    break;
                case GameStatesTypes.NormalSpin:
                    this.spinningManager.SetNormalSpin();
                    break;
            }
            GameStates = toState;
        }
        else
        {
            Logger.UnityLog("State Is same  : " + toState);
        }
    }

    /// <summary>
    /// Reported without a bet, so the spin counters and the bet total stay unchanged.
    /// </summary>
    public void DoubleUpOver(float iCoins)
    {
        EventManager.ChangeWinningCoins(iCoins);

        UpdateData(false, iCoins);
        // The win is already in the total: a double-up result above it adds the difference, and a
        // result of 0 takes the win back. Any other result leaves the total unchanged. With a win
        // of 200, a result of 400 adds 200 and a result of 0 subtracts 200.
        if (iCoins > SlotMachineBase.winnedCoins)
        {
            EconomyManager.totalCoins += iCoins - SlotMachineBase.winnedCoins;
        }
        else if (iCoins == 0)
        {
            EconomyManager.totalCoins -= SlotMachineBase.winnedCoins;
        }
        EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0, 50);
    }
}
