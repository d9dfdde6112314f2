/*
 * Multiplies a payline's award when a wild took part in it: by 5 during free spins (or in the test
 * math model when Constants.isFreeSpin is set), otherwise by 2. It then shows the factor as
 * animated text at the wild's position.
 */
using Model.Machine;
using System;
using UnityEngine;

public class PiratesLeftMatcher : LeftMatcher
{
    public PiratesLeftMatcher(PayoutCalculation payoutCalculator) : base(payoutCalculator)
    {
    }
    protected override void OnCoinsAwarded(MatchingData data, float currentBet, System.Random random)
    {
        float revisedCoinsAwarded = 1f;
        if (this.wildCountIndex != -1)
        {
            if (revisedCoinsAwarded <= 1)
            {
                if ( (Constants.TestMathModel && Constants.isFreeSpin) || (GameController.ControllerInstance != null && GameController.ControllerInstance.GameStates == GameStatesTypes.FreeSpin))
                {
                    revisedCoinsAwarded = 5;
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
