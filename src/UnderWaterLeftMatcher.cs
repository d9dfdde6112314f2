/*
 * Doubles a payline's award when a wild took part in it, both in and outside free spins, and shows
 * the factor as animated text; nothing changes in the test math model.
 */
using Model.Machine;
using System;
using UnityEngine;

public class UnderWaterLeftMatcher : LeftMatcher
{
    public UnderWaterLeftMatcher(PayoutCalculation payoutCalculator) : base(payoutCalculator)
    {
    }
    protected override void OnCoinsAwarded(MatchingData data, float currentBet, System.Random random)
    {
        float revisedCoinsAwarded = 1f;
        if (!Constants.TestMathModel && this.wildCountIndex != -1)
        {
            if (revisedCoinsAwarded <= 1)
            {
                if (GameController.ControllerInstance.GameStates == GameStatesTypes.FreeSpin)
                {
                    revisedCoinsAwarded = 2;
                }
                else
                {
                    revisedCoinsAwarded = 2;
                }
            }
            coinsAwarded *= revisedCoinsAwarded;
            AnimatedText.CreateAnimatedText("X " + revisedCoinsAwarded, wildCountIndex, AnimatedText.MULTIPLIER, currentPaylineNo);
        }
    }
}
