/*
 * Places a random number of special symbols on the spin grid, each in a different column, and may
 * attach a cash prize to each one. Counts and prizes come from cumulative probability tables in
 * SlotMachineBase.currentMathData.specialMathData. Placement uses shuffled column and row orders
 * and the flat matchedSymbols array, where -1 marks a cell that may not be used.
 */
using System;

public class SpecialSymbolCalculator : IExtraSymbolCalculator
{
    public void Calculate(ref int[] matchedSymbols, System.Random generator)
    {
        // t runs from 0.01 to 1.00, and the first bucket whose running sum reaches t picks the
        // count; a t above the table's total leaves the count at 0. Example: probabilities 0.5,
        // 0.3, 0.2 with t 0.65 pick the second count.
        float t = generator.Next(1, 101) * 0.01f;
        int symCount = 0;
        float sum = 0.0f;
        for (int i = 0; i < Model.Machine.SlotMachineBase.currentMathData.specialMathData.specialSymbolProbabilities.Length; i++)
        {
            sum += Model.Machine.SlotMachineBase.currentMathData.specialMathData.specialSymbolProbabilities[i];
            if (t <= sum)
            {
                symCount = Model.Machine.SlotMachineBase.currentMathData.specialMathData.specialSymbolCount[i];
                break;
            }
        }

        int[] colIndexes = new int[Model.Machine.SlotMachineBase.columnCount];
        for (int i = 0; i < Model.Machine.SlotMachineBase.columnCount; i++)
        {
            colIndexes[i] = i;
        }
        colIndexes = CollectionShuffler.ShuffleArray(colIndexes);
        int[] rowIndexes = new int[Model.Machine.SlotMachineBase.rowCount];
        for (int i = 0; i < Model.Machine.SlotMachineBase.rowCount; i++)
        {
            rowIndexes[i] = i;
        }
        rowIndexes = CollectionShuffler.ShuffleArray(rowIndexes);
        int lastUsedColIndex = -1;
        bool found = false;
        if (symCount != 0)
        {
            for (int i = 0; i < symCount; i++)
            {
                int matchIndex = -1;
                found = false;
                // Columns are taken in shuffled order and only after the last used one, so each
                // special symbol lands in a different column; once the shuffled columns run out,
                // later symbols are not placed.
                for (int j = lastUsedColIndex + 1; j < Model.Machine.SlotMachineBase.columnCount; j++)
                {
                    found = false;
                    if (j == lastUsedColIndex) continue;
                    for (int k = 0; k < Model.Machine.SlotMachineBase.rowCount; k++)
                    {
                        // Cells are indexed column-major, so with 3 rows, column 2 row 1 is entry
                        // 7; the placed cell is set to -1 so it cannot be reused.
                        if (matchedSymbols[colIndexes[j] * Model.Machine.SlotMachineBase.rowCount + rowIndexes[k]] != -1)
                        {
                            Model.Machine.SlotMachineBase.spinOutcomeSymbols[rowIndexes[k], colIndexes[j]] = Model.Machine.SlotMachineBase.specialSymbolId;
                            matchedSymbols[colIndexes[j] * Model.Machine.SlotMachineBase.rowCount + rowIndexes[k]] = -1;
                            matchIndex = colIndexes[j] * Model.Machine.SlotMachineBase.rowCount + rowIndexes[k];
                            lastUsedColIndex = j;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                //check cash rewarded probability 
                if (found)
                {
                    t = generator.Next(1, 101) * 0.01f;

                    sum = 0.0f;
                   

                    t = generator.Next(1, 101) * 0.01f;

                    sum = 0.0f;
                    // A cash factor is drawn the same cumulative way, and when t passes every
                    // bucket, no cash is added for this symbol.
                    for (int j = 0; j < Model.Machine.SlotMachineBase.currentMathData.specialMathData.cashRewardedProbability.Length; j++)
                    {
                        sum += Model.Machine.SlotMachineBase.currentMathData.specialMathData.cashRewardedProbability[j];
                        if (t <= sum)
                        {
                            // E.g. a prize factor of 2 with a total bet of 50 adds 100 coins to
                            // the free-spin winnings and to the balance.
                            float amount = Model.Machine.SlotMachineBase.currentMathData.specialMathData.cashRewarded[j] * BetHandler.totalBet;
                            Model.Machine.SlotMachineBase.FreeSpinWinnedCoins += amount;
                            EconomyManager.totalCoins += amount;
                            AnimatedText.CreateAnimatedText(amount + " coins", matchIndex, AnimatedText.COINS, -1);
                            break;
                        }
                    }
                }
            }
        }
    }

}
