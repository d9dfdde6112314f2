/*
 * Drives the top bar of the game screen: coin total, level number and an XP bar filling toward the
 * next level. In scene index 2 it subscribes to coin and XP events, and the coin handler tweens
 * the label to the stored total. IncreaseProgressSlider turns XP into a target fill that Update
 * approaches step by step, restarting from empty after a level-up. The lobby and purchase buttons
 * act only when no command is queued or running and no spin is in progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GamePlayTopUi : MonoBehaviour
{
    public UILabel TotalWinnedCoinsLabel;
    public UILabel LevelNoLabel;
    public UILabel NextLevelXp;
    public UILabel RequiredXp;
    public UILabel CurrentXp;
    public UISprite StarProgressBar;
    float sliderPreviousValue;
    float sliderUpdatedValue;
    float Offset;
    double TotalComingStarValue;
    double TotalStars;
    double comingStarValue;
    double totalStarValue;
    int CurrentLevel;

    private UILabelNumberTween UILabelNumberTweenRef;

    public static GamePlayTopUi instance;

    /// <summary>
    /// Formats with en-US group separators and two decimals, then drops the last three characters
    /// ".00", so 1234567 becomes "1,234,567.00" and returns "1,234,567".
    /// </summary>
    public string GetFormattedNumber(long v)
    {
        String str = string.Format(new CultureInfo("en-US"), "{0:N2}", v);
        List<char> temp_str = new List<char>(str.ToCharArray());
        temp_str.RemoveAt(temp_str.Count - 1);
        temp_str.RemoveAt(temp_str.Count - 1);
        temp_str.RemoveAt(temp_str.Count - 1);
        return new string(temp_str.ToArray());
    }
    /// <summary>
    /// Writes the value unformatted, unlike the XP labels.
    /// </summary>
    public static void UpdateLabel(double coins)
    {
        instance.TotalWinnedCoinsLabel.text = coins.ToString();
    }

    void Awake()
    {
        instance = this;
        UILabelNumberTweenRef = TotalWinnedCoinsLabel.transform.GetComponent<UILabelNumberTween>();
        // Subscribing here and unsubscribing in OnDestroy use the same scene check, so the
        // handlers are added and removed in pairs.
        if (Application.loadedLevel == 2)
        {
            EventManager.TotalCoinsEvent += TotalWinnedCoins;
            EventManager.ChangeXPEvent += IncreaseProgressSlider;
        }
        // Draws the bar at once from stored XP and the current level's threshold; needs
        // currentLevel of at least 1.
        IncreaseProgressSlider(EconomyManager.totalXp, EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 1]);
        GoogleAnalytics.gaInstance.TrackEvent("CurrentLevel", EconomyManager.currentLevel.ToString());
    }

    // Use this for initialization
    void Start()
    {
        TotalWinnedCoinsLabel.text = EconomyManager.totalCoins.ToString();
    }

    void TotalWinnedCoins(double totalCoins, float delay = 0, long steps = 50)
    {
        // Tweens the label to EconomyManager.totalCoins in the given number of steps after the
        // given delay.
        UILabelNumberTweenRef.StartTweening(EconomyManager.totalCoins, steps, delay);
    }

    public void ActivateSetting()
    {
        SettingDialogBox.Activate();
    }
    /// <summary>
    /// exit the game and send to lobby
    /// </summary>
    public void LobbyButton()
    {
        // The popup opens only when nothing is queued or running and the reels are not spinning,
        // so leaving does not interrupt a spin.
        if (CommandQueue.queue.Count <= 0 && !CommandQueue.isRunning && GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning)
        {
            GeneralPopUp.ShowPopUp(PopUpConstants.EXIT_LOBBY,
                () =>
                {
                    GeneralPopUp.instance.SetActive(false);
                    MachineLoading.Activate(true, false);
                    // On confirm, queued commands are dropped before the lobby loads
                    // asynchronously and the standUp request is sent.
                    CommandQueue.queue.Clear();
                    Application.LoadLevelAsync("Lobby");
                    Game.SlotGame.Server.API.Request("connector.entryHandler.standUp");
                }, () =>
                {
                    GeneralPopUp.instance.SetActive(false);
                }, 1);
        }
    }

    void OnDestroy()
    {
        if (Application.loadedLevel == 2)
        {
            EventManager.TotalCoinsEvent -= TotalWinnedCoins;
            EventManager.ChangeXPEvent -= IncreaseProgressSlider;
        }
    }

    void Update()
    {
        // Each frame adds Offset to the fill until it passes the target; sliderPreviousValue
        // follows the actual fill.
        if (sliderPreviousValue < sliderUpdatedValue)
        {
            StarProgressBar.fillAmount += Offset;
            sliderPreviousValue = StarProgressBar.fillAmount;
        }

        // A level-up shows as the bar filling past 0.999 while the cached level trails the current
        // one; the bar is emptied and recomputed against the new level's threshold.
        if (StarProgressBar.fillAmount > 0.999 && EconomyManager.currentLevel > CurrentLevel)
        {
            double totalStar = EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 1];
            StarProgressBar.fillAmount = 0;
            sliderPreviousValue = 0;
            IncreaseProgressSlider(TotalComingStarValue, totalStar);
        }
    }

    public void IncreaseProgressSlider(double ComingStarsValue, double TotalStarsValue)
    {
        // Above level 1 the progress is recomputed from totalXp rather than ComingStarsValue, as
        // XP beyond the previous threshold over the span up to TotalStarsValue. With thresholds
        // 100 and 300 at level 2 and 180 XP, progress is 80, the span is 200, RequiredXp is 120
        // and the target fill is 0.4.
        double calculateCurrentStarValue = 0;
        double calculateTotalStarValue = 0;
        CurrentLevel = EconomyManager.currentLevel;
        if (EconomyManager.currentLevel == 1)
        {
            calculateCurrentStarValue = ComingStarsValue;
            calculateTotalStarValue = TotalStarsValue;
        }
        else
        {
            calculateCurrentStarValue = EconomyManager.totalXp - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 2];
            // A negative result means totalXp is still below the previous threshold, so the
            // threshold one level lower is used instead; that index needs currentLevel of at least
            // 3.
            if (calculateCurrentStarValue < 0)
            {
                calculateCurrentStarValue = EconomyManager.totalXp - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 3];
            }
            calculateTotalStarValue = (float)TotalStarsValue - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 2];
        }

        NextLevelXp.text = GetFormattedNumber((long)(calculateTotalStarValue));

        CurrentXp.text = GetFormattedNumber((long)(calculateCurrentStarValue));
        RequiredXp.text = (calculateTotalStarValue - calculateCurrentStarValue).ToString();
        sliderUpdatedValue = (float)(calculateCurrentStarValue / calculateTotalStarValue);
        TotalComingStarValue = calculateCurrentStarValue;

        // The ratio of span to progress picks the fill speed. 200/80 = 2.5 gives 0.01 per frame,
        // which takes 40 frames to reach 0.4. Progress under a tenth of the span, including zero
        // progress, where the ratio is infinite, gives 0.001.
        float value = (float)(calculateTotalStarValue / calculateCurrentStarValue);
        if (value <= 10)
        {
            Offset = 0.01f;
        }
        else
        {
            Offset = 0.001f;
        }
        LevelNoLabel.text = EconomyManager.currentLevel.ToString();
    }

    public void InAppPurchase()
    {
        GameStatesTypes curState = GameController.ControllerInstance.GameStates;
        // Besides the lobby checks, purchases are also blocked during auto-spin and free-spin
        // modes.
        if (CommandQueue.queue.Count <= 0 && !CommandQueue.isRunning && GameController.ControllerInstance.spinStates != SpinStatesTypes.Spinning && curState != GameStatesTypes.AutoSpin && curState != GameStatesTypes.FreeSpin)
        {
            PurchaseDialogBox.ActiveDialogBox(true);
        }
    }
}
