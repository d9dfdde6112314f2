/*
 * Runs a daily-bonus wheel. Start works out the login streak from saved prefs, paints the day
 * markers and draws a loyalty-scaled prize before the player spins. SpinButton starts Update's
 * ramp of wheel speed up to a peak and back down, after which StopWheel arms the reward colliders.
 * GiveRewards then credits the prize times the streak multiplier, and Update counts the label up
 * to that total. When the count finishes, the panel fades out and deactivates, and OnDisable
 * advances the saved day count and may schedule a next-day reminder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FortuneOfWheel : MonoBehaviour {

    public GameObject WheelFortune;
    /// <summary>
    /// Serves both as the rotation speed in degrees per second passed to Rotate and as the ramp
    /// variable, which changes by 2 each frame.
    /// </summary>
    private float ForceAmount = 5f;        //Fortune Wheel Speed
    private float MaxForce = 700f;           //MaxVelocity of Wheel;
    public UILabel WinAmount;
    /// <summary>
    /// Whole days since the last saved claim. It stays 0 when no claim date is saved or DayCount is
    /// already 5 or more, and 0 makes ChangeDaysImg reset the streak.
    /// </summary>
    private int DayDifference;
    /// <summary>
    /// Amount is the value currently shown in WinAmount and ShowWinAmount is the target it counts
    /// toward; Update animates only while Amount is below ShowWinAmount.
    /// </summary>
    private int Amount;
    private int ShowWinAmount;
    public int CalculatedWinAmount;

    private bool maxValueFlag;
    private bool spinTriggerFlag;
    /// <summary>
    /// Set only in the frame the count-up finishes, so OnDisable schedules a reminder only when a
    /// reward was shown in full during this showing.
    /// </summary>
    private bool SendNotification;

    /// <summary>
    /// Base prize per wheel slot, kept apart from WinValues so loyalty scaling always starts from
    /// these values and never compounds.
    /// </summary>
    private int[] defaultWinValues = new int[]    { 10000, 5000, 2500, 1000, 750, 500, 250, 150, 750, 500, 250, 150 };
    public WheelRewardColliders[] RewardsCollders;
    public UISprite[] DaysSprite;
    public UISprite[] CheckedSprite;
    public GameObject[] DaysColorLabelObject;
    public UILabel[] wheelWinValues;
    public GameObject CoinsParticleSystem;
    private int[] WinValues = new int[] { 10000, 5000, 2500, 1000, 750, 500, 250, 150, 750, 500, 250, 150 };
    /// <summary>
    /// Weight of each slot, matched to WinValues by index. The twelve weights add up to 1.00: 0.39
    /// for the first four, 0.45 for the six entries of 0.075 and 0.16 for the two of 0.08.
    /// </summary>
    private float[] Probability = new float[] { 0.03f, 0.06f, 0.15f, 0.15f, 0.075f, 0.075f, 0.075f, 0.08f, 0.075f, 0.075f, 0.075f, 0.08f };

    public List<KeyValueObject> ProbValueList = new List<KeyValueObject>();
    public BoxCollider SpinButtonCollider;
    public bool stopFlag;
    public GameObject[] Lights;
    /// <summary>
    /// Label count taken from the first day object and used as the label count for every day object
    /// in ChangeDaysImg, so each day object needs at least that many labels.
    /// </summary>
    private int DaysColorLabelCount;

    /// <summary>
    /// While the wheel is spinning, its speed rises up to the maximum and then falls until the wheel stops.
    /// The shown win amount is counted up to the reward.
    /// </summary>
    void Update() {

        //Stop Flag Condition
        if (stopFlag) {

            //Condition to Start Spinning Wheel
            if (spinTriggerFlag) {

                //Condition for increase the Wheel Force
                if ((MaxForce >= ForceAmount) && !maxValueFlag) {
                    // Ramp up: starting from 5 and adding 2 per frame, the speed first exceeds 700
                    // at 701 after 348 frames, and the next frame falls into the else branch.
                    ForceAmount += 2f;
                } else {
                    // Once set, maxValueFlag keeps control in this branch even after the speed
                    // drops back below MaxForce.
                    maxValueFlag = true;

                    //Condtion to stop wheel
                    if (maxValueFlag && ForceAmount >= 100) {
                        // Ramp down by 2 per frame: 701 falls to 99 over 301 frames, which takes
                        // the speed below the 100 floor.
                        ForceAmount = ForceAmount - 2f;
                    } else {
                        // Clearing spinTriggerFlag ends the ramp, so StopWheel runs once per spin.
                        // stopFlag stays set here, so rotation continues at the final speed of 99
                        // until stopFlag is cleared.
                        maxValueFlag = false;
                        spinTriggerFlag = false;
                        StopWheel();
                    }
                }
            }

            //Resolution Independent
            WheelFortune.transform.Rotate(Vector3.forward, ForceAmount * Time.deltaTime);
        }

        // Counts up in steps of 20 for targets under 2000, 100 for targets under 20000 and 1000
        // otherwise, snapping to the target once the remainder is smaller than the step. A 750
        // target goes 0, 20, … 740 in 37 frames, then snaps to 750; a 10000 target takes 100
        // frames of 100.
        if ((ShowWinAmount != Amount) && (Amount < ShowWinAmount)) {
            if (ShowWinAmount < 2000 && (ShowWinAmount - Amount) > 20) {
                Amount += 20;
            } else if (ShowWinAmount < 20000 && (ShowWinAmount - Amount) >= 100) {
                Amount += 100;
            } else if ((ShowWinAmount - Amount) >= 1000) {
                Amount += 1000;
            } else {
                Amount = ShowWinAmount;
            }

            WinAmount.text = Amount.ToString();

            // True only in the frame Amount reaches the target, because the outer check first
            // requires Amount to be below it, so the payout effects and the fade-out start once
            // per reward.
            if (ShowWinAmount == Amount) {
                Invoke("DeactiveWheel", 1.5f);

                CoinsParticleSystem.SetActive(true);
                Audiomanager.Audio.PlaySfx(SFX.NewCollectBonus1);
                // The coins were already added in GiveRewards; this only broadcasts the stored
                // total with a 1.3-second delay and 50 steps for listeners to animate.
                EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 1.3f, 50L);
                SendNotification = true;
            }
        }
    }

    /// <summary>
    /// Here we changing the diferent days sprites after defined time
    /// </summary>
    void Start() {
        // Only a saved claim date with a day count under 5 yields a nonzero DayDifference.
        // TotalDays is truncated, so 30 hours since the last claim gives 1 and 50 hours gives 2.
        if (!PlayerPrefs.GetString("CurrentDate").Equals(String.Empty)) {
            if (PlayerPrefs.GetInt("DayCount") < 5) {
                DateTime lastClaimTime = Convert.ToDateTime(PlayerPrefs.GetString("CurrentDate"));
                DayDifference = (int)DateTime.Now.Subtract(lastClaimTime).TotalDays;
            }
        }
        DaysColorLabelCount = DaysColorLabelObject[0].GetComponentsInChildren<UILabel>().GetLength(0);
        // ChangeDaysImg may reset DayCount to 0 here, before GiveRewards later reads it as the
        // multiplier.
        ChangeDaysImg();
        ChooseWinValue();
    }

    /// <summary>
    /// Clears the reminder flag so that only a reward finished during this showing schedules one,
    /// then starts the light blink and the fade-in.
    /// </summary>
    void OnEnable() {
        SendNotification = false;
        ActivateLight();
        GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// ActivateLight and DeactivateLight reschedule each other every 0.5 seconds, so the lights
    /// blink with a one-second period until CancelInvoke in OnDisable stops the loop.
    /// </summary>
    void ActivateLight() {
        for (int i = 0; i < Lights.Length; i++) {
            Lights[i].SetActive(true);
        }
        Invoke("DeactivateLight", 0.5f);
    }

    void DeactivateLight() {
        for (int i = 0; i < Lights.Length; i++) {
            Lights[i].SetActive(false);
        }
        Invoke("ActivateLight", 0.5f);
    }

    /// <summary>
    /// Disabling the button's collider blocks a second press during the spin. stopFlag lets Update
    /// rotate the wheel and spinTriggerFlag starts the speed ramp.
    /// </summary>
    public void SpinButton() {
        SpinButtonCollider.enabled = false;
        spinTriggerFlag = true;
        stopFlag = true;
        Audiomanager.Audio.PlaySfx(SFX.Wheel_Spin6);
        GoogleAnalytics.gaInstance.TrackEvent("Spinning Wheel", "Clicked from daily Bonus");
    }

    /// <summary>
    /// Fades the panel out, then deactivates it 2 seconds later, and that deactivation runs
    /// OnDisable.
    /// </summary>
    private void DeactiveWheel() {
        GetComponent<TweenAlpha>().PlayReverse();
        Invoke("DelayForDeactivation", 2f);
    }

    private void DelayForDeactivation() {
        gameObject.SetActive(false);
        CoinsParticleSystem.SetActive(false);
    }

    /// <summary>
    /// This method is calling on event of trigger collider and according to collider reward is set in UI
    /// </summary>
    public void GiveRewards() {
        // The multiplier is DayCount plus one, so with DayCount 2 and a drawn 1000, ShowWinAmount
        // is 3000. Coins are credited and saved here at once, and Update only animates the label
        // afterwards. The time saved as CurrentDate is what Start measures the next day difference
        // from.
        ShowWinAmount = CalculatedWinAmount * (PlayerPrefs.GetInt("DayCount") + 1);//Calculated Amount
        EconomyManager.totalCoins += ShowWinAmount;
        PlayerPrefs.SetString("CurrentDate", DateTime.Now.ToString());
        EconomyManager.SaveDataToFile(true);
    }

    /// <summary>
    /// Wheel Stopping method
    /// </summary>
    private void StopWheel() {
        // Arms every reward collider by setting its ColliderFlag; the payout itself then comes
        // through GiveRewards.
        for (int i = 0; i < RewardsCollders.Length; i++) {
            RewardsCollders[i].ColliderFlag = true;
        }
    }

    /// <summary>
    /// Scales the base prizes by a loyalty coefficient: levels 1 to 7 map to 1, 1.5, 2, 4, 7, 10
    /// and 15, so the 750 slot shows 1125 at level 2. Any other level matches no case and leaves
    /// WinValues and their labels as they are. Needs at least twelve wheelWinValues labels, and the
    /// last loop copies each label's text to the reward collider with the same index.
    /// </summary>
    private void LoyaltyDailyBonusCalculator() {
        float LoyaltyCoefficient = 1.0f;
        switch (EconomyManager.LoyaltyLevel) {
            case 1:
                LoyaltyCoefficient = 1.0f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 2:
                LoyaltyCoefficient = 1.5f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 3:
                LoyaltyCoefficient = 2.0f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 4:
                LoyaltyCoefficient = 4.0f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 5:
                LoyaltyCoefficient = 7.0f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 6:
                LoyaltyCoefficient = 10.0f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 7:
                LoyaltyCoefficient = 15.0f;
                for (int i = 0; i < WinValues.Length; i++) {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
        }
        for (int i = 0; i < RewardsCollders.Length; i++) {
            RewardsCollders[i].SetName(wheelWinValues[i].text);
        }
    }

    /// <summary>
    /// Chooses the win value of the wheel by probability.
    /// </summary>
    private void ChooseWinValue() {
        // Scaling has to run first so that the list pairs each weight with the scaled prize. The
        // list is not cleared here, and Start, the only caller, fills it once.
        LoyaltyDailyBonusCalculator();
        for (int i = 0; i < Probability.Length; i++) {
            ProbValueList.Add(new KeyValueObject(Probability[i], WinValues[i]));
        }
        CalculatedWinAmount = CalculateWinValue();
    }

    /// <summary>
    /// Sorts the entries with KeyComparer, draws a whole number from 1 to 100 as a fraction from
    /// 0.01 to 1.00, then walks the running sum of weights and returns the first entry whose
    /// rounded sum reaches the draw. For example, if the first two sorted entries weigh 0.03 and
    /// 0.06, a draw of 0.05 misses at 0.03 and lands on the second entry at 0.09.
    /// </summary>
    private int CalculateWinValue() {
        ProbValueList.Sort(new KeyComparer());
        double cumulativeProbability = 0;
        System.Random rnd = new System.Random();
        double selectedValue = rnd.Next(1, 101) * 0.01f;
        for (int i = 0; i < ProbValueList.Count; i++) {
            cumulativeProbability += ProbValueList[i].Probability;
            // Rounding both sides to two places cancels float error from 0.01f and from the summed
            // weights, so a draw of 1.00 still meets a total that sums just under 1.
            if (Math.Round(selectedValue, 2) <= Math.Round(cumulativeProbability, 2)) {
                return ProbValueList[i].Bonus;
            }
        }
        // Reached only if the rounded total of all weights stays below the draw.
        return -1;
    }

    /// <summary>
    /// Advances the saved day count on every disable, whether or not a reward was paid. The
    /// reminder is set one day ahead (60*60*24 seconds). At day count 5 it uses a fixed text;
    /// otherwise it names the next multiplier, so dayCount 2 gives nextDayCount 3 and "3X".
    /// </summary>
    void OnDisable() {
        int dayCount = PlayerPrefs.GetInt("DayCount") + 1;
        PlayerPrefs.SetInt("DayCount", dayCount);
        if (SendNotification) {
            int nextDayCount = PlayerPrefs.GetInt("DayCount") + 1;
            if (dayCount == 5) {
                LocalNotification.SendNotification(5, 60 * 60 * 24, "Slot Machines: Casino Frenzy", "CLICK NOW FOR YOUR DAILY BONUS!", new Color32(0xff, 0x44, 0x44, 255), true, true, true, String.Empty);
            } else {
                LocalNotification.SendNotification(5, 60 * 60 * 24, "Slot Machines: Casino Frenzy", ("CLICK NOW YOUR " + nextDayCount + "X DAILY BONUS!"), new Color32(0xff, 0x44, 0x44, 255), true, true, true, String.Empty);
            }
        }

        // Drops every pending Invoke on this component, including the light blink loop and any
        // delayed fade or deactivation.
        CancelInvoke();
    }

    /// <summary>
    /// Changing Days values with date difference
    /// </summary>
    public void ChangeDaysImg() {
        // Exactly one day since the last claim continues the streak. Days before DayCount get the
        // previous-day sprite, a check mark and dimmed label colors, and day DayCount is marked
        // current. With DayCount 2, days 0 and 1 are done and day 2 is current. Requires DayCount
        // below DaysSprite.Length, and Start's limit of 5 keeps it to indices 0 to 4.
        if (DayDifference == 1) {
            for (int i = 0; i < PlayerPrefs.GetInt("DayCount"); i++) {
                DaysSprite[i].spriteName = "FW_IMG_Previous Day";
                CheckedSprite[i].gameObject.SetActive(true);
                for (int j = 0; j < DaysColorLabelCount; j++) {
                    ChangeLabelColor(DaysColorLabelObject[i].GetComponentsInChildren<UILabel>()[j], new Color32(0x08, 0x1D, 0x1F, 255), new Color32(0x12, 0x3D, 0x41, 255));
                }
            }
            DaysSprite[PlayerPrefs.GetInt("DayCount")].spriteName = "FW_IMG_Current Day";
            for (int j = 0; j < DaysColorLabelCount; j++) {
                ChangeLabelColor(DaysColorLabelObject[PlayerPrefs.GetInt("DayCount")].GetComponentsInChildren<UILabel>()[j], new Color32(0x98, 0xF2, 0xFF, 255), new Color32(0x00, 0xE4, 0xFF, 255));
            }

        } else {
            // Any other difference, including 0 when the last claim was under a day ago, clears
            // days 1 to 4, makes day 0 current and wipes the saved count and date.
            for (int i = 1; i < 5; i++) {
                DaysSprite[i].spriteName = "FW_IMG_Empty Day";
                CheckedSprite[i].gameObject.SetActive(false);
                for (int j = 0; j < DaysColorLabelCount; j++) {
                    ChangeLabelColor(DaysColorLabelObject[i].GetComponentsInChildren<UILabel>()[j], new Color32(0xE7, 0xE2, 0xE7, 255), new Color32(0xAB, 0xBE, 0xC5, 255));
                }
            }
            DaysSprite[0].spriteName = "FW_IMG_Current Day";
            for (int j = 0; j < DaysColorLabelCount; j++) {
                ChangeLabelColor(DaysColorLabelObject[0].GetComponentsInChildren<UILabel>()[j], new Color32(0x98, 0xF2, 0xFF, 255), new Color32(0x00, 0xE4, 0xFF, 255));
            }
            PlayerPrefs.SetInt("DayCount", 0);
            PlayerPrefs.SetString("CurrentDate", String.Empty);
        }
    }

    /// <summary>
    /// Sets the top and bottom gradient colors of the given label.
    /// </summary>
    private void ChangeLabelColor(UILabel labelValue, Color32 gradientTopColor, Color32 gradientBottomColor) {
        labelValue.gradientTop = gradientTopColor;
        labelValue.gradientBottom = gradientBottomColor;
    }
}
