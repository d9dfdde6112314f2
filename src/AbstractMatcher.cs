/*
 * Base for payline matchers; subclasses implement StartMatching and share one payout-table lookup.
 */
using System;
using UnityEngine;

public abstract class AbstractMatcher
{
    protected PayoutCalculation payoutCalculator;
    public abstract void StartMatching(int[,] iOutcomePaylines, float currentBet, System.Random random);
    public AbstractMatcher(PayoutCalculation payoutCalculator)
    {
        this.payoutCalculator = payoutCalculator;
    }
    public float CalculateOutputValues(int symbol, int number, float bet)
    {
        int count = this.payoutCalculator.symbolPayoutGroup.GetLength(1);
        if (number == 0) return 0;
        // Columns run from the longest count down, so with 5 columns a run of 3 reads index 2.
        return this.payoutCalculator.symbolPayoutGroup[symbol, count - number];
    }

}
