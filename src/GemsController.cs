/*
 * Drives a cascading slot machine directly on ControllerAbstract. Clicks, long presses, auto spins
 * and free spins all go through SpinController, which checks coins or spin counters before
 * spinning the reels. OnSpinCompleted credits each win and spins again with SpinTheReel(false), so
 * a chain continues until a spin wins nothing. The chain then ends in one of three ways: a
 * free-spin trigger, a re-spin for a pending free-spin win, or ActualSpinCompleted.
 * ActualSpinCompleted returns to Idle and, after a delay, chains the next auto or free spin.
 * Progress is shared through spinStates, GameStates and the SlotMachineBase statics.
 */
using UnityEngine;
using System.Collections;
using Network;
using Network.Data;

public class GemsController : ControllerAbstract
{
    bool waitingToSpin = false;

    public override void ControllerInitialized(bool initialized)
    {
        if (initialized)
        {
            EventManager.FreeSpinEndEvent += HandleFreeSpinEndEvent;
        }
        else
        {
            EventManager.FreeSpinEndEvent -= HandleFreeSpinEndEvent;
        }
    }

    void HandleFreeSpinEndEvent()
    {
        // Sticky wilds are hidden only if the game is no longer in free-spin state when this event
        // fires.
        if (GameController.ControllerInstance.GameStates != GameStatesTypes.FreeSpin)
        {
            pool.HideStickyWild(-1);
        }
    }

    public override void OnSpinClicked()
    {
        // During free spins a click only dismisses paylines, because FreeSpinner drives the spins.
        // A click during auto spin switches back to normal spinning and spins once.
        if (this.GameStates == GameStatesTypes.FreeSpin)
        {
            if (this.spinStates == SpinStatesTypes.DisplayingPaylines)
            {
                this.spinStates = SpinStatesTypes.None;
                EventManager.HidePaylines();
            }

            return;
        }

        if (this.GameStates == GameStatesTypes.AutoSpin)
        {
            this.GameStates = GameStatesTypes.NormalSpin;
        }
        this.SpinController();

        spinningManager.SetNormalSpin();
    }

    /// <summary>
    /// Spins while free spins remain. At zero it switches back to math model 0 and normal mode,
    /// then shows the outro dialog.
    /// </summary>
    public override void FreeSpinner()
    {
        if (Model.Machine.SlotMachineBase.CurrentFreeSpins > 0)
        {
            this.SpinController();
        }
        else
        {
            currentMachine.Setup(mathData, 0);
            this.GameStates = GameStatesTypes.NormalSpin;

            spinningManager.SetNormalSpin();
            ActiveOutroFreeSpinDialogBox();
        }
    }

    IEnumerator WaitAndSpin(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        this.SpinController();
    }

    public override void AutoSpinner()
    {
        this.SpinController();
    }

    public override void SpinController()
    {

        // Acts only from Idle. A press while paylines are showing just hides them, and presses in
        // any other state are ignored.
        if (this.spinStates == SpinStatesTypes.Idle)
        {
            if (this.GameStates != GameStatesTypes.FreeSpin)
            {

                // Checked outside free spins only. For example, with 50 coins and a total bet of
                // 100, 50 - 100 < 0, so auto spin is stopped and the out-of-coins dialog opens
                // without spinning.
                if (EconomyManager.totalCoins <= 0 || EconomyManager.totalCoins - BetHandler.totalBet < 0)
                {
                    if (GameStates == GameStatesTypes.AutoSpin)
                    {
                        GameStates = GameStatesTypes.NormalSpin;
                        spinningManager.SetNormalSpin();
                    }
                    OutOfCoinsDialogbox.Activate("YOU'RE OUT OF COINS!", null);
                    return;
                }
            }

            if (this.GameStates == GameStatesTypes.FreeSpin)
            {
                Model.Machine.SlotMachineBase.CurrentFreeSpins--;
                EventManager.ChangeFreeSpinCount(Model.Machine.SlotMachineBase.CurrentFreeSpins);

            }
            else
            {
                // Rewarded free spins count down once per press. With 3 rewarded, three presses
                // spin with the counter at 2, 1 and 0. The fourth press finds 0, ends the mode and
                // returns without spinning.
                if (this.freeSpinsRewardedCount > 0)
                {
                    if (this.currentfreeSpinsRewardedCount > 0)
                    {
                        this.currentfreeSpinsRewardedCount--;
                    }
                    else
                    {
                        this.FreeSpinsReturnToGame();
                        this.GameStates = GameStatesTypes.NormalSpin;
                        spinningManager.SetNormalSpin();
                        ActiveOutOfFreeSpinRewardedDB();

                        this.freeSpinsRewardedCount = 0;
                        currentMachine.Setup(mathData, 0);
                        // Setting None and returning here keeps this press from reaching
                        // SpinTheReel.
                        this.spinStates = SpinStatesTypes.None;
                        return;
                    }
                }
            }
            this.spinStates = SpinStatesTypes.Spinning;
            this.SpinTheReel(true);
        }
        else if (this.spinStates == SpinStatesTypes.DisplayingPaylines)
        {
            this.spinStates = SpinStatesTypes.None;
            EventManager.HidePaylines();
        }
    }

    public override void OnSpinCompleted()
    {
        // A level-up disables play and remembers FreeSpin in specialGameEntryState, so that state
        // can be re-entered afterward.
        if (LevelHandler.LevelUpped)
        {
            if (this.spinStates != SpinStatesTypes.DisplayingPaylines)
            {
                this.spinStates = SpinStatesTypes.None;
            }
            if (GameStates == GameStatesTypes.FreeSpin)
            {
                specialGameEntryState = GameStatesTypes.FreeSpin;
            }
            GameStates = GameStatesTypes.Disabled;
        }
        // Any win credits the coins and spins again. The free-spin running total adds winnedCoins
        // × Multiplier, for example 40 × 2 = 80, while totalCoins adds winnedCoins itself.
        if (Model.Machine.SlotMachineBase.winnedCoins > 0)
        {
            if (this.GameStates == GameStatesTypes.FreeSpin)
            {
                Model.Machine.SlotMachineBase.FreeSpinWinnedCoins += Model.Machine.SlotMachineBase.winnedCoins * Model.Machine.SlotMachineBase.Multiplier;
                EventManager.ChangeWinningCoins(Model.Machine.SlotMachineBase.FreeSpinWinnedCoins);
            }
            else
            {
                cascading_totalWinnedCoins += Model.Machine.SlotMachineBase.winnedCoins;
                EventManager.ChangeWinningCoins(cascading_totalWinnedCoins);
            }

            EconomyManager.totalCoins += Model.Machine.SlotMachineBase.winnedCoins;
            EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0f, 20L);

            // Continues the cascade with argument false, whereas SpinController spins with true.
            // The chain stops at the first completion with no coins won.
            this.SpinTheReel(false);
        }
        else if (Model.Machine.SlotMachineBase.freeSpinWinnedCount >= 1 && !Model.Machine.SlotMachineBase.cascading_freespinsPlaying)
        {
            Model.Machine.SlotMachineBase.cascading_freespinsPlaying = true;


            if (this.GameStates == GameStatesTypes.AutoSpin)
            {
                this.GameStates = GameStatesTypes.NormalSpin;
            }
            if (this.spinStates != SpinStatesTypes.DisplayingPaylines)
            {
                this.spinStates = SpinStatesTypes.None;
            }

            // Both free-spin counters start at the number of spins won, and CommandQueue then
            // shows the queued dialog.
            Model.Machine.SlotMachineBase.CurrentFreeSpins = Model.Machine.SlotMachineBase.freeSpinWinnedCount;
            Model.Machine.SlotMachineBase.freeSpinCount = Model.Machine.SlotMachineBase.CurrentFreeSpins;

            ActiveFreeSpinDialogBox(Model.Machine.SlotMachineBase.freeSpinCount);
            spinningManager.SetFreeSpinMode();

            CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
        }
        else if (Model.Machine.SlotMachineBase.freeSpinWinnedCount >= 1)
        {
            Model.Machine.SlotMachineBase.cascading_freespinsPlaying = false;
            this.SpinTheReel(false);
        }
        else
        {
            CoroutineStarter.Instance.StartCoroutine(ActualSpinCompleted());
        }
    }

    /// <summary>
    /// After a losing result, waits 1.5 s, or 1 s in auto spin. It returns to Idle unless free
    /// spins were won or a level-up happened. It then starts the next auto spin, or the next free
    /// spin, each after 2 s.
    /// </summary>
    IEnumerator ActualSpinCompleted()
    {
        if (LevelHandler.LevelUpped)
        {
            CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
        }

        if (Model.Machine.SlotMachineBase.winnedCoins == 0 && GameStates != GameStatesTypes.AutoSpin)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else if (Model.Machine.SlotMachineBase.winnedCoins == 0 && GameStates == GameStatesTypes.AutoSpin)
        {
            yield return new WaitForSeconds(1f);
        }

        if (Model.Machine.SlotMachineBase.freeSpinWinnedCount < 1 && !LevelHandler.LevelUpped)
        {
            this.spinStates = SpinStatesTypes.Idle;
        }

        if (this.GameStates == GameStatesTypes.AutoSpin)
        {
            yield return new WaitForSeconds(2f);
            this.AutoSpinner();
        }
        else if (this.GameStates == GameStatesTypes.FreeSpin)
        {
            if (MachineType == MachineType.SnowPrincess)
            {
                // SnowPrincess re-applies ShowStickyWild with 1 and 3 before every following free
                // spin.
                pool.ShowStickyWild(1, false);
                pool.ShowStickyWild(3, false);
            }
            yield return new WaitForSeconds(2f);
            this.FreeSpinner();
        }

        yield break;
    }
    public override void ReelSpinningStopped()
    {
        // The base handling runs first, and then the Cascade4 music started by PlayReelSound is
        // stopped.
        base.ReelSpinningStopped ();

		Audiomanager.Audio.StopMusic(Music.Cascade4);

        if (Model.Machine.SlotMachineBase.freshSpin)
        {
            // XP is given only on a fresh spin, not a cascade step: xpSymbolWinned × ceil(totalBet
            // × betToXpRatio). For example, a bet of 100 with a ratio of 0.015 gives ceil(1.5) =
            // 2, so 3 XP symbols give 6.
            EconomyManager.ChangeXp(Model.Machine.SlotMachineBase.xpSymbolWinned * Mathf.Ceil(BetHandler.totalBet * EconomyManager.betToXpRatio));
        }
        if (Model.Machine.SlotMachineBase.winnedCoins > 0)
        {
            CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
        }
    }

    public override void OnSpinLongPressed()
    {
        // A long press starts auto spin only from Idle outside free spins. With paylines showing
        // it hides them but, unlike a click, leaves spinStates unchanged.
        if (this.GameStates != GameStatesTypes.FreeSpin)
        {
            if (this.spinStates == SpinStatesTypes.Idle)
            {
                this.GameStates = GameStatesTypes.AutoSpin;
                this.AutoSpinner();
                spinningManager.SetAutoSpinMode();
            }
            else if (this.spinStates == SpinStatesTypes.DisplayingPaylines)
            {
                EventManager.HidePaylines();
            }
        }
    }

    private void FreeSpinsCompleted()
    {
    }

    protected override void SetFreeSpinVariables(int choice)
    {
        // The choice is ignored: math model 1, multiplier 1, and ShowStickyWild with 1 and 3, the
        // same calls ActualSpinCompleted makes for SnowPrincess.
        currentMachine.Setup(mathData, 1);
        EconomyManager.saveData.freeSpinMathModel = 1;
        Model.Machine.SlotMachineBase.Multiplier = 1;
        pool.ShowStickyWild(1, false);
        pool.ShowStickyWild(3, false);
    }

    protected override void PlayReelSound()
    {
		// Uses music rather than a sound effect, and ReelSpinningStopped stops it.
		Audiomanager.Audio.PlayMusic(Music.Cascade4);
    }
}
