/*
 * Runs a slot machine's spin flow as two linked state machines: a game state (normal, auto, free
 * spin, mini game, disabled) and a spin state (idle, spinning, stopped, showing paylines, none).
 * Button presses enter through OnSpinClicked and OnSpinLongPressed and mostly funnel into
 * SpinController, which checks coins, uses up free or rewarded spins and starts the reels. When
 * the reels stop, ReelSpinningStopped pays out, queues celebration and bonus dialogs on
 * CommandQueue and then starts running that queue. OnSpinCompleted picks the next spin state and
 * re-enters AutoSpinner or FreeSpinner to chain further spins. Free spin counters, multiplier and
 * win amounts live on Model.Machine.SlotMachineBase and are shared by all these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Controller : ControllerAbstract
{
    private static Action<Action> queuedAction;
    protected override void PlayReelSound()
    {
        Audiomanager.Audio.PlaySfx(SFX.ReelSpinning);
    }

    public override void OnSpinClicked()
    {
        Audiomanager.Audio.PlaySfx(SFX.HitSpin);
        
        // The game state decides what a click does: auto spin drops back to normal but the click
        // still reaches SpinController, so a running spin can be stopped; in free spins a click
        // only stops reels or clears paylines and never starts a spin; mini game ignores clicks.
        switch (GameStates)
        {
            case GameStatesTypes.AutoSpin:
                ChangeGameState(GameStatesTypes.NormalSpin);
                SpinController();
                break;
            // Disabled still goes to SpinController, which then acts on the spin state alone.
            case GameStatesTypes.Disabled:
                SpinController();
                break;
            case GameStatesTypes.FreeSpin:
                if(spinStates == SpinStatesTypes.Spinning)
                {
                    SpinController();
                }
                else if (spinStates == SpinStatesTypes.DisplayingPaylines)
                {
                    ChangeSpinState(SpinStatesTypes.None);
                    EventManager.HidePaylines();
                }
                break;
            case GameStatesTypes.MiniGame:
                break;
            case GameStatesTypes.NormalSpin:
                SpinController();
                break;
        }
    }

    public override void FreeSpinner()
    {
        
        if (Model.Machine.SlotMachineBase.CurrentFreeSpins > 0)
        {
            spinningManager.SetFreeSpinMode();
            // The next free spin starts 0.2 seconds later, on a coroutine run by CoroutineStarter.
            CoroutineStarter.Instance.StartCoroutine(WaitAndSpin(0.2f));
        }
        else
        {
            // With no free spins left but free spins won on this spin, the method returns before
            // the outro dialog and leaves the spin state untouched.
            if (Model.Machine.SlotMachineBase.freeSpinWinnedCount >= 1)
            {
                return;
            }
            ActiveOutroFreeSpinDialogBox();
            // Paylines still on screen keep their state, so the next click hides them.
            if (spinStates != SpinStatesTypes.DisplayingPaylines)
            {
                ChangeSpinState(SpinStatesTypes.None);
            }
        }
    }
    
    private IEnumerator WaitAndSpin(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        SpinController();
    }
    public override void AutoSpinner()
    {
        // With AutoSpinCount 2, a completed spin drops it to 1 and spins again; the next
        // completion sees 1, returns to normal spin, sets Idle and clears the count.
        if (AutoSpinCount > 1 && GameStates == GameStatesTypes.AutoSpin)
        {
            AutoSpinCount--;
            View.UpdateSpinBtnText();
            SpinController();
        }
        else
        {
            if (AutoSpinCount <= 1)
            {
                ChangeGameState(GameStatesTypes.NormalSpin);
                ChangeSpinState(SpinStatesTypes.Idle);
                AutoSpinCount = 0;
                View.ChangeSpinButtonText();
                return;
            }
            // Reached when the count is above one but the game state is not AutoSpin; the spin
            // runs without using up a count.
            SpinController();
        }
    }

    public override void SpinController()
    {
       
        switch (spinStates)
        {
            case SpinStatesTypes.Idle:
                
                // Free spins skip the coin check; any other spin needs positive coins and at least
                // totalBet. Example: 50 coins with a bet of 60 gives 50 - 60 < 0, so the out of
                // coins dialog opens and auto spin falls back to normal.
                if (GameStates != GameStatesTypes.FreeSpin && (EconomyManager.totalCoins <= 0  || EconomyManager.totalCoins - BetHandler.totalBet < 0))
                {
                    if (GameStates == GameStatesTypes.AutoSpin)
                    {
                        ChangeGameState(GameStatesTypes.NormalSpin);
                    }
                   
                    OutOfCoinsDialogbox.Activate("YOU'RE OUT OF COINS!");
                    return;
                }
               
                if (GameStates == GameStatesTypes.FreeSpin)
                {
                    
                    // The free spin is used up before the reels start, and the event updates the
                    // shown count.
                    Model.Machine.SlotMachineBase.CurrentFreeSpins--;
                    EventManager.ChangeFreeSpinCount(Model.Machine.SlotMachineBase.CurrentFreeSpins);
                    ChangeMultiplierCount();

                }else if (freeSpinsRewardedCount > 0)
                {

                    // freeSpinsRewardedCount marks the rewarded mode while
                    // currentfreeSpinsRewardedCount counts down. With 1 left, this spin runs and
                    // leaves 0; the next Idle call returns to the game, shows the dialog and ends
                    // the mode instead of spinning.
                    if (currentfreeSpinsRewardedCount > 0)
                    {
                       
                        currentfreeSpinsRewardedCount--;
                    }
                    else
                    {
                        
                        FreeSpinsReturnToGame();
                        ActiveOutOfFreeSpinRewardedDB();
                        freeSpinsRewardedCount = 0;
                        ChangeSpinState(SpinStatesTypes.None);
                        return;
                    }
                }
               

                ChangeSpinState(SpinStatesTypes.Spinning);
                SpinTheReel();
                break;

            case SpinStatesTypes.Spinning:
                // A click while spinning requests a stop and sets None, so more clicks do nothing
                // until the reels report back.
                EventManager.StopSingleSpin(-1);
                ChangeSpinState(SpinStatesTypes.None);
                break;
            case SpinStatesTypes.DisplayingPaylines:
                ChangeSpinState(SpinStatesTypes.None);
                EventManager.HidePaylines();
                break;
        }
        
    }

    protected virtual void ChangeMultiplierCount()
    {
        // Subclasses can override how the multiplier is shown.
        EventManager.ChangeMultiplierCount(Model.Machine.SlotMachineBase.Multiplier);
    }

    public override void OnSpinCompleted()
    {
        // The spin goes back to Idle only when nothing is pending: no free spins won, neither mini
        // game won and no level up. Otherwise None blocks spinning until a dialog flow changes the
        // state.
        if (Model.Machine.SlotMachineBase.freeSpinWinnedCount < 1 && Model.Machine.SlotMachineBase.miniGameWinned == false && LevelHandler.LevelUpped == false && Model.Machine.SlotMachineBase.minigame2Winned == false)
        {
            ChangeSpinState(SpinStatesTypes.Idle);
        }
        else
        {
            ChangeSpinState(SpinStatesTypes.None);
        }

        if (GameStates == GameStatesTypes.AutoSpin)
        {
            AutoSpinner();

        }else if (GameStates == GameStatesTypes.FreeSpin)
        {
            FreeSpinner();
        }
    }
    public override void ReelSpinningStopped()
    {
        ChangeSpinState(SpinStatesTypes.SpinStopped);
		
		Audiomanager.Audio.StopSfx(SFX.ReelSpinning);
		Audiomanager.Audio.StopSfx(SFX.Snare2);

		
		// XP is xpSymbolWinned times totalBet times betToXpRatio; for example 2 symbols at a bet
		// of 10 with a ratio of 0.5 gives 10.
		EconomyManager.ChangeXp(Model.Machine.SlotMachineBase.xpSymbolWinned * BetHandler.totalBet * EconomyManager.betToXpRatio);
        // Coins are paid first, then the celebration and the bonus dialogs are added to
        // CommandQueue in this order.
        HandleWinnedCoins();
        OnWinCelebration();

        if (Model.Machine.SlotMachineBase.miniGameWinned == true)
        {
            OnMiniGameWin();
            
        }

        if (Model.Machine.SlotMachineBase.minigame2Winned == true)
        {
            OnMiniGame2Win();
        }

        // Winning free spins ends auto spin, so auto play does not run on into the free spins.
        if (Model.Machine.SlotMachineBase.freeSpinWinnedCount >= 1)
        {
            if (spinStates != SpinStatesTypes.DisplayingPaylines)
            {
                ChangeSpinState(SpinStatesTypes.None);
            }

            if (GameStates == GameStatesTypes.AutoSpin)
            {
                ChangeGameState(GameStatesTypes.NormalSpin);
            }

            OnFreeSpinsWin();
        }
        
        ShowPaylines();
        
        base.ReelSpinningStopped();
        if (this.MachineType == global::MachineType.Racing)
        {
            for (int i = 0; i < animatedTexts.Count; i++)
            {
                animatedTexts[i].Show();
            }
            

        }
        // The queue starts running only after every dialog for this spin has been added.
        CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());
    }

    protected virtual void OnMiniGame2Win()
    {

        if (GameStates == GameStatesTypes.AutoSpin)
        {
            ChangeGameState(GameStatesTypes.NormalSpin);

        }
        // The dialog gets the queue's callback, so the queue moves on only once the dialog calls
        // it.
        CommandQueue.AddAction(delegate (Action callBack)
        {
			OnReelBonusDialogbox.Activate(callBack);
		}, 1f);
		
    }

    /// <summary>
    /// A celebrated win shows its overlay; closing the overlay shows the win in the celebration
    /// dialog, and collecting it lets the queue go on.
    /// </summary>
    protected virtual void OnWinCelebration()
    {
        Action<Action> overlay = null;
        switch (Model.Machine.SlotMachineBase.winCelebration)
        {
            case Model.Machine.WinCelebration.UltimateWin:
                overlay = SuperWin.ActiveWinAnim;
                break;
            case Model.Machine.WinCelebration.MegaWin:
                overlay = MegaWin.ActiveWinAnim;
                break;
            case Model.Machine.WinCelebration.BigWin:
                overlay = BigWin.ActiveWinAnim;
                break;
            case Model.Machine.WinCelebration.FiveOfaKind:
                overlay = FiveOfKind.ActiveWinAnim;
                break;
            case Model.Machine.WinCelebration.FourOfaKind:
                overlay = FourOfKind.ActiveWinAnim;
                break;
        }
        // The amount is fixed now as winnedCoins times Multiplier; 200 coins at multiplier 3 show
        // 600.
        float win = Model.Machine.SlotMachineBase.winnedCoins * Model.Machine.SlotMachineBase.Multiplier;
        // Without a celebration level nothing is queued.
        if (overlay != null)
        {
            CommandQueue.AddAction((Action callBack) => overlay(() => WinCelebrationDialogBox.Activate(callBack, win)));
        }
    }

    protected virtual void OnMiniGameWin()
    {
        if (spinStates != SpinStatesTypes.DisplayingPaylines)
        {
            ChangeSpinState(SpinStatesTypes.None);
        }

        if (GameStates == GameStatesTypes.FreeSpin)
        {
            // Free spin is stored as the state to come back to after the mini game.
            specialGameEntryState = GameStatesTypes.FreeSpin;
        }

        ChangeGameState(GameStatesTypes.MiniGame);
        ActiveBonusDialogBox();
    }

    protected virtual void OnFreeSpinsWin()
    {
        // A win adds to both the remaining and the total free spin count; freeSpinRetrigger is
        // true when the win came during free spins.
        Model.Machine.SlotMachineBase.CurrentFreeSpins += Model.Machine.SlotMachineBase.freeSpinWinnedCount;
        Model.Machine.SlotMachineBase.freeSpinCount+= Model.Machine.SlotMachineBase.freeSpinWinnedCount;
        freeSpinRetrigger = GameStates == GameStatesTypes.FreeSpin;
        ActiveFreeSpinDialogBox(Model.Machine.SlotMachineBase.CurrentFreeSpins);
        spinningManager.SetFreeSpinMode();
    }

    protected virtual void ShowPaylines()
    {
        EventManager.ShowPaylines();
    }

    protected virtual void HandleWinnedCoins()
    {

        // Free spins pay winnedCoins times Multiplier, so 100 coins at multiplier 2 add 200 to
        // both the session total and the balance.
        if (GameStates == GameStatesTypes.FreeSpin)
        {
            Model.Machine.SlotMachineBase.FreeSpinWinnedCoins += Model.Machine.SlotMachineBase.winnedCoins * Model.Machine.SlotMachineBase.Multiplier;
            EconomyManager.totalCoins += Model.Machine.SlotMachineBase.winnedCoins * Model.Machine.SlotMachineBase.Multiplier;
            EventManager.ChangeWinningCoins(Model.Machine.SlotMachineBase.FreeSpinWinnedCoins);
            
           
        }
        else if (freeSpinsRewardedCount > 0)
        {
            // Rewarded free spins add the unmultiplied win to the session total and the balance.
            Model.Machine.SlotMachineBase.FreeSpinWinnedCoins += Model.Machine.SlotMachineBase.winnedCoins;
            EventManager.ChangeWinningCoins(Model.Machine.SlotMachineBase.FreeSpinWinnedCoins);
            EconomyManager.totalCoins += Model.Machine.SlotMachineBase.winnedCoins;
        }
        else
        {

            // A normal spin shows only this spin's win.
            EventManager.ChangeWinningCoins(Model.Machine.SlotMachineBase.winnedCoins);
            EconomyManager.totalCoins += Model.Machine.SlotMachineBase.winnedCoins;

        }
        EventManager.ChangeTotalCoins(EconomyManager.totalCoins);
    }

    public override void OnSpinLongPressed()
    {
        // A long press is ignored during free spins; from Idle it only switches to AutoSpin and
        // does not start a spin itself.
        if(GameStates != GameStatesTypes.FreeSpin)
        {
            if (spinStates == SpinStatesTypes.Idle)
            {
                ChangeGameState(GameStatesTypes.AutoSpin);
            }
            else if (spinStates == SpinStatesTypes.DisplayingPaylines)
            {
                ChangeSpinState(SpinStatesTypes.None);
                EventManager.HidePaylines();
            }
        }
       
    }
    
}
