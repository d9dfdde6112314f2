/*
 * Scores each payline by reading its symbols from the leftmost column and counting how far one
 * symbol, helped by wilds (id 0), runs to the right. The pay for the leading wilds alone is
 * weighed against the pay for the whole run, and the better one is marked in MatchingData.
 * OnCoinsAwarded then lets subclasses adjust coinsAwarded before it is added to
 * SlotMachineBase.winnedCoins.
 */
using Model.Machine;
using System;
using System.Linq;
using UnityEngine;

public class LeftMatcher : AbstractMatcher
{
    protected bool splitCalculated;
    /// <summary>
    /// Per-payline scan state shared with subclasses; wildCountIndex stays -1 unless a wild took
    /// part in the run.
    /// </summary>
    protected int symbolToMatch, matchingSymbolCount, wildCountIndex;
    protected float coinsAwarded;
    protected int wildCount;
    protected int currentPaylineNo;
    public LeftMatcher(PayoutCalculation payoutCalculator) : base(payoutCalculator)
    {
    }
    public override void StartMatching(int[,] iOutcomePaylines, float currentBet, System.Random random)
    {
        this.splitCalculated = false;
        SlotMachineBase.splitExists = false;
        for (int i = 0; i < SlotMachineBase.paylineCount; i++)//payline starts from left to right and top to bottom
        {
            currentPaylineNo = i;
            MatchingData md = new MatchingData(i, SlotMachineBase.columnCount);
            this.wildCount = 0;
            this.symbolToMatch = iOutcomePaylines[i, 0];
            // Ids at or above nSymbols start no run, so such paylines are skipped.
            if (this.symbolToMatch >= SlotMachineBase.nSymbols) continue;
            this.matchingSymbolCount = 1;//matching symbol count left to right starts from 1
            this.wildCountIndex = -1;

            for (int j = 1; j < SlotMachineBase.columnCount; j++)
            {
                int n = iOutcomePaylines[i, j];
                if (this.symbolToMatch != 0)
                {
                    if (n == this.symbolToMatch || n == 0)
                    {
                        if (n == 0)
                        {
                            // Stores paylineGroup's entry for the wild's cell, which subclasses
                            // pass to AnimatedText.
                            wildCountIndex = SlotMachineBase.paylineGroup[i, j];
                        }
                        this.matchingSymbolCount++;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    // While the run is still all wild, a real symbol becomes the run symbol and
                    // wildCount keeps how many wilds led. Example: 0, 0, 7, 7, 3 ends with symbol
                    // 7, wildCount 2 and a run of 4.
                    wildCountIndex = SlotMachineBase.paylineGroup[i, 0];
                    if (n < SlotMachineBase.nSymbols)
                    {
                        this.symbolToMatch = n;
                        this.wildCount = this.matchingSymbolCount;
                        this.matchingSymbolCount++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            this.coinsAwarded = 0f;
            if (this.symbolToMatch == 0)
            {
                this.coinsAwarded = this.CalculateOutputValues(0, this.matchingSymbolCount, currentBet);
            }
            else
            {
                float wildsPay = this.CalculateOutputValues(0, this.wildCount, currentBet);
                float runPay = this.CalculateOutputValues(this.symbolToMatch, this.matchingSymbolCount, currentBet);
                // Ties go to the wilds, and the marked length then shrinks to the wild count.
                if (wildsPay >= runPay)
                {
                    this.matchingSymbolCount = this.wildCount;
                    this.coinsAwarded = wildsPay;
                }
                else
                {
                    this.coinsAwarded = runPay;
                }
            }
            if (this.coinsAwarded > 0f)
            {
                for (int j = 0; j < this.matchingSymbolCount; j++)
                {
                    md.SetMatchedSymbol(j, true);
                }
                SlotMachineBase.matchData.Add(md);
                // The hook runs before winnedCoins is updated, so any change it makes to
                // coinsAwarded is what gets added.
                OnCoinsAwarded(md,currentBet,random);
                SlotMachineBase.winnedCoins += this.coinsAwarded;
            }
        }
    }

    protected virtual void OnCoinsAwarded(MatchingData data,float currentBet, System.Random random)
    {
    }
}
