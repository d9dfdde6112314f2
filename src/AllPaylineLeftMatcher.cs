/*
 * Scores every payline at once by walking the symbol tree in SlotMachineBase.leftSuffixTree rather
 * than reading the outcome grid. SuffixLeftMatch descends up to five levels. At each step,
 * CheckSymbol decides whether a child extends the run, and a leading wild can adopt the first real
 * symbol it meets. OutputValues keeps the longest run seen per payline, with wild-only runs stored
 * apart from each symbol's runs. A final pass turns those longest runs into coins, adds them to
 * SlotMachineBase.winnedCoins and records MatchingData for each paying payline.
 */
using System;
using System.Linq;
using Model.Machine;
using UnityEngine;
public class AllPaylineLeftMatcher : AbstractMatcher
{
    public AllPaylineLeftMatcher(PayoutCalculation payoutCalculator) : base(payoutCalculator)
    {
    }
    /// <summary>
    /// The outcome grid and random source are not read here; the run data comes only from
    /// leftSuffixTree.
    /// </summary>
    public override void StartMatching(int[,] iOutcomePaylines, float currentBet, System.Random random)
    {
        // find matching with suffix tree search
        SuffixLeftMatch(currentBet);
    }
    private void SuffixLeftMatch(float currentBet)
    {
        // Longest wild-only run per payline, indexed by payline number.
        int[] currentWildCounts = new int[SlotMachineBase.paylineCount];
        // Longest run per payline and symbol id; entries only grow, since OutputValues keeps the
        // maximum.
        int[,] currentMatchingSymbolCount = new int[SlotMachineBase.paylineCount, SlotMachineBase.nSymbols];
        //start match on lvl 1
        for (int i = 0; i < SlotMachineBase.leftSuffixTree[0].childNodePointer.Count; i++)
        {
            int symbolToMatch = -1; int tempSymbol = -1;
            int currentNode = SlotMachineBase.leftSuffixTree[0].childNodePointer[i];
            symbolToMatch = SlotMachineBase.leftSuffixTree[currentNode].value;
            //no point in checking multipliers as they cant be a match with 1 count
            if (symbolToMatch >= SlotMachineBase.nSymbols) continue;
            //check for lvl 2
            for (int j = 0; j < SlotMachineBase.leftSuffixTree[currentNode].childNodePointer.Count; j++)
            {
                // Each child gets its own copy of the run symbol because CheckSymbol may overwrite
                // it through ref when a wild run adopts a real symbol; one shared variable would
                // carry that choice into sibling branches.
                int currentSymbol = symbolToMatch;
                int matchingNode = SlotMachineBase.leftSuffixTree[currentNode].childNodePointer[j];
                tempSymbol = SlotMachineBase.leftSuffixTree[matchingNode].value;
                // A true result means this child breaks the run at length 1, so nothing is
                // recorded for it; lastNode -1 also stops a leading wild that adopts this symbol
                // from recording a one-cell wild run.
                if (CheckSymbol(ref currentSymbol, tempSymbol, 1, -1, ref currentWildCounts))
                {
                    continue;
                }
                // Counts level-3 children that break the run; only when rowCount of them have
                // broken it, for example 3 of 3, is the run recorded as ending at length 2 on this
                // node.
                int matchStatus23 = 0;
                //check for lvl 3
                for (int k = 0; k < SlotMachineBase.leftSuffixTree[matchingNode].childNodePointer.Count; k++)
                {
                    int currentSymbol2 = currentSymbol;
                    int thirdMatchingNode = SlotMachineBase.leftSuffixTree[matchingNode].childNodePointer[k];
                    int currentSymbol3 = SlotMachineBase.leftSuffixTree[thirdMatchingNode].value;
                    if (CheckSymbol(ref currentSymbol2, currentSymbol3, 2, matchingNode, ref currentWildCounts))
                    {
                        matchStatus23++;
                        //this level outcome assignment to all paylines
                        if (matchStatus23 == SlotMachineBase.rowCount)
                        {
                            // OutputValues reads only paylinesCovered[0], so the node's first
                            // payline gets the length-2 run for the current symbol, or a wild
                            // count if the run is still all wild.
                            OutputValues(SlotMachineBase.leftSuffixTree[matchingNode].paylinesCovered.ToArray(), 2, currentSymbol2, ref currentWildCounts, ref currentMatchingSymbolCount);
                        }
                    }
                    else
                    {
                        // This child continues the run, so its own children are tested the same
                        // way, one level and one run length deeper.
                        int matchStatus34 = 0;
                        //check for lvl 4
                        for (int l = 0; l < SlotMachineBase.leftSuffixTree[thirdMatchingNode].childNodePointer.Count; l++)
                        {

                            int currentSymbol3bis = currentSymbol2;
                            int fourthMatchingNode = SlotMachineBase.leftSuffixTree[thirdMatchingNode].childNodePointer[l];
                            currentSymbol3 = SlotMachineBase.leftSuffixTree[fourthMatchingNode].value;
                            if (CheckSymbol(ref currentSymbol3bis, currentSymbol3, 3, thirdMatchingNode, ref currentWildCounts))
                            {
                                matchStatus34++;
                                //this level outcome assignment to all paylines
                                if (matchStatus34 == SlotMachineBase.rowCount)
                                {

                                    OutputValues(SlotMachineBase.leftSuffixTree[thirdMatchingNode].paylinesCovered.ToArray(), 3, currentSymbol3bis, ref currentWildCounts, ref currentMatchingSymbolCount);
                                }
                            }
                            else
                            {
                                int matchStatus45 = 0;
                                //check for lvl 5
                                for (int m = 0; m < SlotMachineBase.leftSuffixTree[fourthMatchingNode].childNodePointer.Count; m++)
                                {

                                    int currentSymbol3Ter = currentSymbol3bis;
                                    int fifthMatchingNode = SlotMachineBase.leftSuffixTree[fourthMatchingNode].childNodePointer[m];
                                    currentSymbol3 = SlotMachineBase.leftSuffixTree[fifthMatchingNode].value;
                                    if (CheckSymbol(ref currentSymbol3Ter, currentSymbol3, 4, fourthMatchingNode, ref currentWildCounts))
                                    {
                                        matchStatus45++;
                                        if (matchStatus45 == SlotMachineBase.rowCount)
                                        {
                                            OutputValues(SlotMachineBase.leftSuffixTree[fourthMatchingNode].paylinesCovered.ToArray(), 4, currentSymbol3Ter, ref currentWildCounts, ref currentMatchingSymbolCount);
                                        }
                                    }
                                    else
                                    {
                                        // A fifth matching symbol ends the walk, and the run is
                                        // recorded at its maximum length of 5 on the leaf's
                                        // payline.
                                        OutputValues(SlotMachineBase.leftSuffixTree[fifthMatchingNode].paylinesCovered.ToArray(), 5, currentSymbol3Ter, ref currentWildCounts, ref currentMatchingSymbolCount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Turns the recorded run lengths into coins, one payline at a time.
        for (int i = 0; i < SlotMachineBase.paylineCount; i++)
        {
            float awardedCoins = 0, wildAwardedCoins = 0;
            bool[] matched = new bool[SlotMachineBase.columnCount];
            // Symbol ids start at 1 because 0 is the wild; the first id, counting up, whose
            // recorded run pays more than 0 is taken, the loop stops, and that many leftmost
            // columns are marked.
            for (int j = 1; j < SlotMachineBase.nSymbols; j++)
            {
                awardedCoins = CalculateOutputValues(j, currentMatchingSymbolCount[i, j], currentBet);
                if (awardedCoins > 0)
                {
                    for (int index = 0; index < currentMatchingSymbolCount[i, j]; index++)
                    {
                        matched[index] = true;
                    }
                    break;
                }

            }
            // The wild-only run pays from row 0 of the payout table, and ties go to the symbol
            // run. Example: symbol pay 10 and wild pay 10 keep the symbol marks, while wild pay 15
            // replaces them with the wild run's leading columns.
            wildAwardedCoins = CalculateOutputValues(0, currentWildCounts[i], currentBet);
            if (awardedCoins >= wildAwardedCoins)
            {
                SlotMachineBase.winnedCoins += awardedCoins;
            }
            else
            {
                SlotMachineBase.winnedCoins += wildAwardedCoins;
                if (wildAwardedCoins > 0)
                {
                    for (int index = 0; index < SlotMachineBase.columnCount; index++)
                    {
                        matched[index] = false;
                    }
                    for (int index = 0; index < currentWildCounts[i]; index++)
                    {
                        matched[index] = true;
                    }
                }
            }
            // Only paying paylines get MatchingData; the flags mark the counted columns from the
            // left.
            if (awardedCoins > 0 || wildAwardedCoins > 0)
            {
                SlotMachineBase.matchData.Add(new MatchingData(i, matched));
            }
        }
    }



    /// <summary>
    /// Returns true when nextSymbol breaks the run. A real run symbol continues on itself or on a
    /// wild (0). While the run is still all wild, any id below nSymbols continues it and becomes
    /// the run symbol through ref; this includes another wild, which keeps the run wild. On that
    /// adoption, the wild run so far (matchCount long) is recorded for lastNode's payline, unless
    /// lastNode is -1.
    /// </summary>
    private bool CheckSymbol(ref int symbolToMatch, int nextSymbol, int matchCount, int lastNode, ref int[] matchingWildCount)
    {
        if (symbolToMatch != 0)
        {
            if (nextSymbol == symbolToMatch || nextSymbol == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            //swl
            if (nextSymbol < SlotMachineBase.nSymbols)
            {
                symbolToMatch = nextSymbol;
                // Scratch array that only fills the ref parameter; OutputValues does not touch it
                // when symbolVal is 0.
                int[,] temp = new int[1, 1];
                if (lastNode != -1)
                {
                    this.OutputValues(SlotMachineBase.leftSuffixTree[lastNode].paylinesCovered.ToArray(), matchCount,0, ref matchingWildCount, ref temp);
                }
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Records a run of symbolCount for symbolVal on paylineNumber[0] only, keeping the larger of
    /// the stored and new values, and symbolVal 0 goes to the wild counts. Example: a stored 3 for
    /// symbol 7 on payline 4 stays when a shorter path later reports 2.
    /// </summary>
    private void OutputValues(int[] paylineNumber, int symbolCount, int symbolVal, ref int[] currentMatchingWildCount, ref int[,] currentMatchingSymbolCount)
    {
        if (symbolVal == 0)
        {
            if (currentMatchingWildCount[paylineNumber[0]] < symbolCount)
            {
                currentMatchingWildCount[paylineNumber[0]] = symbolCount;
            }
        }
        else
        {
            if (currentMatchingSymbolCount[paylineNumber[0], symbolVal] < symbolCount)
            {
                currentMatchingSymbolCount[paylineNumber[0], symbolVal] = symbolCount;
            }
        }
    }
}
