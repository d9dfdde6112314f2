/*
 * Runs a bonus wheel that resets itself on every enable. OnEnable clears the counters, speed and
 * flags, re-enables the spin button and draws a fresh loyalty-scaled prize. SpinButton drives the
 * same speed ramp in Update as the daily wheel, and StopWheel arms the reward colliders.
 * GiveRewards credits the drawn amount with a fixed multiplier of 1, and Update counts the label
 * up before the panel fades and deactivates. It keeps no streak, saved date or reminder.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FortuneOfWheelForAdd : MonoBehaviour
{
    public GameObject WheelFortune;
    /// <summary>
    /// Rotation speed in degrees per second and ramp variable at once; OnEnable resets it to 5 so
    /// that each showing ramps from the start.
    /// </summary>
    private float ForceAmount = 5f;        //Fortune Wheel Speed
    private float MaxForce = 700f;           //MaxVelocity of Wheel;
    public UILabel WinAmount;
    /// <summary>
    /// Amount is the value shown in WinAmount and ShowWinAmount is the target; OnEnable puts both
    /// back to 0 so the count-up starts clean.
    /// </summary>
    private int Amount;
    private int ShowWinAmount;
    public int CalculatedWinAmount;

    private bool maxValueFlag;
    private bool spinTriggerFlag;

    /// <summary>
    /// Base prizes kept apart from WinValues, so the scaling on each enable starts from them and
    /// never compounds.
    /// </summary>
    private int[] defaultWinValues = new int[] { 10000, 5000, 2500, 1000, 750, 500, 250, 150, 750, 500, 250, 150 };
    public WheelRewardForAddColliders[] WheelRewardForAddCollidersRef;
    public UILabel[] wheelWinValues;
    public GameObject CoinsParticleSystem;
    private int[] WinValues = new int[] { 10000, 5000, 2500, 1000, 750, 500, 250, 150, 750, 500, 250, 150 };
    /// <summary>
    /// Twelve slot weights matched to WinValues by index, summing to 1.00.
    /// </summary>
    private float[] Probability = new float[] { 0.03f, 0.06f, 0.15f, 0.15f, 0.075f, 0.075f, 0.075f, 0.08f, 0.075f, 0.075f, 0.075f, 0.08f };
    public List<KeyValueObject> ProbValueList = new List<KeyValueObject>();
    public BoxCollider SpinButtonCollider;
    public bool stopFlag;
    public GameObject[] Lights;

    void OnEnable()
    {
        // Calls ChangeColliderFlag on every reward collider first, then restores the state a
        // finished spin leaves behind, notably stopFlag false and the button collider enabled
        // again.
        for (int i = 0; i < WheelRewardForAddCollidersRef.Length; i++)
        {
            WheelRewardForAddCollidersRef[i].ChangeColliderFlag();
        }
        ActivateLight();
        WinAmount.text = "0000";

        Amount = 0;
        ShowWinAmount = 0;
        CalculatedWinAmount = 0;
        ForceAmount = 5f;        //Fortune Wheel Speed
        MaxForce = 700f;           //MaxVelocity of Wheel;

        spinTriggerFlag = false;
        stopFlag = false;
        SpinButtonCollider.enabled = true;

        GetComponent<TweenAlpha>().PlayForward();
        // Runs last so that each showing draws a new prize from freshly scaled values.
        ChooseWinValue();
    }
    //Update is called once per frame
    void Update()
    {
        if (stopFlag)
        {
            if (spinTriggerFlag)
            {
                // Speed climbs by 2 per frame from 5 to 701 over 348 frames; after that, the set
                // maxValueFlag keeps it in the descending branch.
                if ((MaxForce >= ForceAmount) && !maxValueFlag)
                {
                    ForceAmount += 2f;
                }
                else
                {
                    maxValueFlag = true;
                    // Descends by 2 per frame until it drops below 100 (701 to 99 in 301 frames);
                    // the next frame clears the flags and calls StopWheel once.
                    if ((maxValueFlag && ForceAmount >= 100))
                    {
                        ForceAmount = ForceAmount - 2f;
                    }
                    else
                    {
                        maxValueFlag = false;
                        spinTriggerFlag = false;
                        StopWheel();
                    }
                }
            }
            //Resolution Independent
            WheelFortune.transform.Rotate(Vector3.forward, ForceAmount * Time.deltaTime);
        }
        // Same count-up as the daily wheel: steps of 20 below a 2000 target, 100 below 20000 and
        // 1000 above, snapping the last remainder. A 2500 target takes 25 frames of 100.
        if ((ShowWinAmount != Amount) && (Amount < ShowWinAmount))
        {
            if (ShowWinAmount < 2000 && (ShowWinAmount - Amount) > 20)
            {
                Amount += 20;
            }
            else if (ShowWinAmount < 20000 && (ShowWinAmount - Amount) >= 100)
            {
                Amount += 100;
            }
            else if ((ShowWinAmount - Amount) >= 1000)
            {
                Amount += 1000;
            }
            else
            {
                Amount = ShowWinAmount;
            }
            WinAmount.text = Amount.ToString();
            // True only in the frame the target is reached, so the payout effects and the fade-out
            // start once per reward.
            if (ShowWinAmount == Amount)
            {
                Invoke("DeactiveWheel", 1.5f);

                CoinsParticleSystem.SetActive(true);
                Audiomanager.Audio.PlaySfx(SFX.NewCollectBonus1);
                EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 1.3f, 50L);
            }
        }
    }

    /// <summary>
    /// Blink loop: each of the two methods reschedules the other after 0.5 seconds.
    /// </summary>
    void ActivateLight()
    {
        for (int i = 0; i < Lights.Length; i++)
        {
            Lights[i].SetActive(true);
        }
        Invoke("DeactivateLight", 0.5f);
    }

    void DeactivateLight()
    {
        for (int i = 0; i < Lights.Length; i++)
        {
            Lights[i].SetActive(false);
        }
        Invoke("ActivateLight", 0.5f);
    }

    /// <summary>
    /// Turning off the button's collider blocks a second spin; the two flags start rotation and the
    /// ramp.
    /// </summary>
    public void SpinButton()
    {
        SpinButtonCollider.enabled = false;
        spinTriggerFlag = true;
        stopFlag = true;
        Audiomanager.Audio.PlaySfx(SFX.Wheel_Spin6);
        GoogleAnalytics.gaInstance.TrackEvent("Spinning Wheel", "Clicked from VideoAd Bonus");
    }
    /// <summary>
    /// Fades out, then deactivates the panel after 2 seconds.
    /// </summary>
    private void DeactiveWheel()
    {
        GetComponent<TweenAlpha>().PlayReverse();
        Invoke("DelayForDeactivation", 2f);
    }

    private void DelayForDeactivation()
    {
        gameObject.SetActive(false);
        CoinsParticleSystem.SetActive(false);
    }
    /// <summary>
    /// Credits and saves the coins at once; the label animation in Update follows from
    /// ShowWinAmount, so a drawn 500 counts up to 500.
    /// </summary>
    public void GiveRewards()
    {
        ShowWinAmount = CalculatedWinAmount * 1;//Calculated Amount
        EconomyManager.totalCoins += ShowWinAmount;
        EconomyManager.SaveDataToFile(true);
    }
    /// <summary>
    /// Arms each reward collider through its ColliderFlag once the wheel has slowed down.
    /// </summary>
    private void StopWheel()
    {
        for (int i = 0; i < WheelRewardForAddCollidersRef.Length; i++)
        {
            WheelRewardForAddCollidersRef[i].ColliderFlag = true;
        }
    }
    /// <summary>
    /// Loyalty levels 1 to 7 multiply the base prizes by 1, 1.5, 2, 4, 7, 10 or 15 and write both
    /// the prize and its label. Other levels leave both as they are. Collider names are then copied
    /// from the labels by index.
    /// </summary>
    private void LoyaltyDailyBonusCalculator()
    {
        float LoyaltyCoefficient = 1.0f;
        switch (EconomyManager.LoyaltyLevel)
        {
            case 1:
                LoyaltyCoefficient = 1.0f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 2:
                LoyaltyCoefficient = 1.5f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 3:
                LoyaltyCoefficient = 2.0f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 4:
                LoyaltyCoefficient = 4.0f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 5:
                LoyaltyCoefficient = 7.0f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 6:
                LoyaltyCoefficient = 10.0f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
            case 7:
                LoyaltyCoefficient = 15.0f;
                for (int i = 0; i < WinValues.Length; i++)
                {
                    WinValues[i] = (int)(defaultWinValues[i] * LoyaltyCoefficient);
                    wheelWinValues[i].text = WinValues[i].ToString();
                }
                break;
        }
        for (int i = 0; i < WheelRewardForAddCollidersRef.Length; i++)
        {
            WheelRewardForAddCollidersRef[i].SetName(wheelWinValues[i].text);
        }
    }
    private void ChooseWinValue()
    {
        LoyaltyDailyBonusCalculator();
        // Clearing is needed because this runs on every enable. Otherwise earlier entries would
        // stay in the list and the running weights would add up past 1.
        ProbValueList.Clear();
        for (int i = 0; i < Probability.Length; i++)
        {
            ProbValueList.Add(new KeyValueObject(Probability[i], WinValues[i]));
        }
        CalculatedWinAmount = CalculateWinValue();
    }

    /// <summary>
    /// Sorts with KeyComparer, draws 0.01 to 1.00 in steps of 0.01, and returns the Bonus of the
    /// first entry whose rounded running sum reaches the draw, or -1 if none does.
    /// </summary>
    private int CalculateWinValue()
    {
        ProbValueList.Sort(new KeyComparer());
        double cumulativeProbability = 0;
        System.Random rnd = new System.Random();
        double selectedValue = rnd.Next(1, 101) * 0.01f;
        for (int i = 0; i < ProbValueList.Count; i++)
        {
            cumulativeProbability += ProbValueList[i].Probability;
            // Rounding both sides to two places cancels float error from 0.01f and from the summed
            // weights.
            if (Math.Round(selectedValue, 2) <= Math.Round(cumulativeProbability, 2))
            {
                return ProbValueList[i].Bonus;
            }
        }
        return -1;
    }
}
