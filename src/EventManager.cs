/*
 * Acts as a static event hub: a game system calls a static method, which raises the matching
 * static event with the same arguments, so senders and listeners never reference each other.
 * Listeners subscribe to the events, and because the events are static, the handlers stay
 * referenced until they unsubscribe. Only HideLoadingScreen and ChangeTotalCoins check for
 * subscribers first; every other method invokes its event directly, so it needs at least one
 * handler attached or the caller gets a NullReferenceException. With several handlers, they run in
 * subscription order, and an exception in one stops the rest.
 */
using UnityEngine;
using System;
public class EventManager
{

    /// <summary>
    /// Delegate types differ by event; the raising methods below show how many arguments each
    /// carries, from none up to three.
    /// </summary>
    public static event EventHandle ShowLoadingScreenEvent;
    public static event _EventHandler HideLoadingScreenEvent;
    public static event _EventHandler UIInGameLoadedEvent;
    public static event _EventHandler MiniGameLoadedEvent;
    public static event _EventHandler MiniGameStartedEvent;
    public static event _EventHandler MiniGameEndedEvent;
    public static event _EventHandler ReelLoadedEvent;
    public static event _EventHandler SpinMathProcessEvent;
    public static event EventHandle SingleReelStoppedEvent;
    public static event EventHandle ShowOutcomeSymbolsEvent;
    public static event _EventHandler StartSpinEvent;
    public static event EventHandle StopSingleSpinEvent;
    public static event _EventHandler ShowPaylinesEvent;
    public static event _EventHandler HidePaylinesEvent;
    public static event _EventHandler SpinCompletedEvent;
    public static event _EventHandler ReelSpinningStoppedEvent;
    public static event _EventHandler AnticipationSpinEvent;
    public static event EventHandle_5 ChangeXPEvent;
    public static event EventHandle StartOnReelBonusEvent;
    public static event EventHandle_3 OnItemClick;
    public static event EventHandle LoadMiniGameEvent;
    public static event EventHandle_2 StartMiniGameEvent;
    public static event EventHandle FadeOutOtherImgEvent;
    public static event _EventHandler ResetValuesEvent;
    public static event EventHandle WinningCoinsEvent;
    public static event EventHandle_4 TotalCoinsEvent;
    public static event EventHandle FreeSpinCountEvent;
    public static event EventHandle MultiplierCountEvent;
    public static event _EventHandler FreeSpinEndEvent;
    public static event _EventHandler FreeSpinStartEvent;
    public static event EventHandle TotalBetEvent;
    public static event _EventHandler SpinButtonLongEvent;
    public static event _EventHandler SpinButtonClickedEvent;
    public static event _EventHandler NetworkInitialializedEvent;
    public static event _EventHandler LocalDataAvailableEvent;
    /// <summary>
    /// The only event typed with System.Action; it carries a machine type as an int and a success
    /// flag.
    /// </summary>
    public static event System.Action<int, bool> DownloadingEvent;
    public static event _EventHandler NetworkLoadingCompleteEvent;
    public static void UIInGameLoaded()
    {
        UIInGameLoadedEvent();
    }
    public static void MiniGameLoaded()
    {
        MiniGameLoadedEvent();
    }
    public static void MiniGameStarted()
    {
        MiniGameStartedEvent();
    }
    public static void MiniGameEnded()
    {
        MiniGameEndedEvent();
    }
    public static void ReelLoaded()
    {
        ReelLoadedEvent();
    }
    public static void ShowLoadingScreen(object args)
    {
        ShowLoadingScreenEvent(args);
    }
    /// <summary>
    /// Can be called before any loading UI has subscribed; with no handler it does nothing.
    /// </summary>
    public static void HideLoadingScreen()
    {
        if (HideLoadingScreenEvent != null)
            HideLoadingScreenEvent();
    }
    public static void SpinMathProcessComplete()
    {
        SpinMathProcessEvent();
    }
    public static void SingleReelStopped(object args)
    {
        SingleReelStoppedEvent(args);
    }
    public static void ReelSpinningStopped()
    {

        ReelSpinningStoppedEvent();
    }
    public static void ShowOutcomeSymbols(object args)
    {
        ShowOutcomeSymbolsEvent(args);
    }
    public static void StartSpin()
    {

        StartSpinEvent();
    }
    public static void StopSingleSpin(object args)
    {
        StopSingleSpinEvent(args);
    }
    public static void ShowPaylines()
    {

        ShowPaylinesEvent();
    }

    public static void HidePaylines()
    {

        HidePaylinesEvent();
    }
    public static void SpinCompleted()
    {
        SpinCompletedEvent();
    }

    public static void AnticipationSpin()
    {
        AnticipationSpinEvent();
    }

    /// <summary>
    /// Raised from EconomyManager.ChangeXp with the new XP total and the current level's threshold,
    /// so handlers receive both values, for example 150 and 300.
    /// </summary>
    public static void ChangeXp(double totalXp, double xpForNextLevel)
    {
        ChangeXPEvent(totalXp, xpForNextLevel);
    }

    /// <summary>
    /// Passes the callback through untouched; this method never invokes it itself.
    /// </summary>
    public static void StartOnReelBonus(Action callBack)
    {
        StartOnReelBonusEvent(callBack);
    }
    /// <summary>
    /// Raises OnItemClick, whose name differs from the method's, passing the three values in the
    /// same order.
    /// </summary>
    public static void SelectItem(object hitObject, object levelNo, object winningAmount)
    {
        OnItemClick(hitObject, levelNo, winningAmount);
    }
    public static void LoadMiniGame(object InfoObject)
    {
        LoadMiniGameEvent(InfoObject);
    }
    public static void StartMiniGame(object BetObj, object multiplier)
    {
        StartMiniGameEvent(BetObj, multiplier);
    }
    public static void FadeOutOtherImgs(object hitObject)
    {
        FadeOutOtherImgEvent(hitObject);
    }
    public static void ResetValueOfMiniGame()
    {
        ResetValuesEvent();
    }
    /// <summary>
    /// The defaults of zero delay and 50 steps are forwarded as they are; with no listener the call
    /// is skipped instead of throwing.
    /// </summary>
    public static void ChangeTotalCoins(double totalCoins, float delay = 0, long steps = 50)
    {
        if (TotalCoinsEvent != null)
            TotalCoinsEvent(totalCoins, delay, steps);
    }
    public static void FreeSpinEnd()
    {
        FreeSpinEndEvent();
    }
    public static void FreeSpinStart()
    {
        FreeSpinStartEvent();
    }
    public static void ChangeFreeSpinCount(object freeSpinCount)
    {
        FreeSpinCountEvent(freeSpinCount);
    }
    public static void ChangeMultiplierCount(object multiplierCount)
    {
        MultiplierCountEvent(multiplierCount);
    }
    public static void ChangeWinningCoins(object winningCoins)
    {
        WinningCoinsEvent(winningCoins);
    }
    public static void TotalBet(object totalBet)
    {
        TotalBetEvent(totalBet);
    }
    public static void SpinButtonLong()
    {
        SpinButtonLongEvent();
    }
    public static void SpinButtonClicked()
    {
        SpinButtonClickedEvent();
    }
    public static void NetworkInitializationComplete()
    {
        NetworkInitialializedEvent();
    }
    public static void LocalDataAvailable()
    {
        LocalDataAvailableEvent();
    }
    /// <summary>
    /// Forwards both values to DownloadingEvent; callers pass the machine type already cast to int.
    /// </summary>
    public static void Downloading(int machineType, bool success)
    {
        DownloadingEvent(machineType, success);
    }
    /// <summary>
    /// Like most raisers here, this needs a subscriber before it is called.
    /// </summary>
    public static void NetworkLoadingComplete()
    {
        NetworkLoadingCompleteEvent();
    }
}
