/*
 * With a chance of 2 in 10, turns some grid cells into the XP symbol, at most one per column and
 * never in the columns given to the constructor. The number placed is counted in
 * SlotMachineBase.xpSymbolWinned.
 */
using System;
using System.Collections.Generic;

public class XpSymbolCalculator : IExtraSymbolCalculator
{
    private List<int> NotAllowedColumns;
    public XpSymbolCalculator(List<int> notAllowedColumns)
    {
        NotAllowedColumns = notAllowedColumns;
    }
    public void Calculate(ref int[] matchedSymbols, System.Random generator)
    {
        Model.Machine.SlotMachineBase.xpSymbolWinned = 0;
        int xpSymCount = 0;
        float sum = 0.0f;
        // Next(1, 11) gives 1 to 10, so t is 0.1 to 1.0, and only 0.1 and 0.2 pass the 0.25 test.
        float t = generator.Next(1,11) * 0.1f;
        if (t > 0.25f) return;

        // A fresh draw picks the count: the first bucket of xpNumberProbability whose running sum
        // reaches t gives its index plus one, and past the total no symbol is placed.
        t = generator.Next(1, 11) * 0.1f;

        for (int i = 0; i < EconomyManager.xpNumberProbability.Length; i++)
        {
            sum += EconomyManager.xpNumberProbability[i];
            if (t <= sum)
            {
                xpSymCount = i + 1;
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
        for (int i = 0; i < xpSymCount; i++)
        {
            // Columns come in shuffled order after the last successful one, and a column without a
            // usable cell is passed over for the next.
            for (int j = lastUsedColIndex + 1; j < Model.Machine.SlotMachineBase.columnCount; j++)
            {
                if (NotAllowedColumns.Count > 0 && NotAllowedColumns.Contains(colIndexes[j]))
                {
                    continue;
                }
                
                if (j == lastUsedColIndex) continue;
                bool found = false;
                for (int k = 0; k < Model.Machine.SlotMachineBase.rowCount; k++)
                {
                    if (matchedSymbols[colIndexes[j] * Model.Machine.SlotMachineBase.rowCount + rowIndexes[k]] != -1)
                    {
                        int val = Model.Machine.SlotMachineBase.spinOutcomeSymbols[rowIndexes[k], colIndexes[j]];
                        // Free cells that hold an id below groupMemberCountPerReel's first
                        // dimension, or a scatter or bonus id, keep their symbol, and the search
                        // moves to the next row; other free cells become the XP symbol and are
                        // marked -1.
                        if (val < Model.Machine.SlotMachineBase.groupMemberCountPerReel.GetLength(0) || val == Model.Machine.SlotMachineBase.scatterId || val == Model.Machine.SlotMachineBase.bonusId || val == Model.Machine.SlotMachineBase.bonusId2)
                        {

                            Model.Machine.SlotMachineBase.spinOutcomeSymbols[rowIndexes[k], colIndexes[j]] = val;
                        }
                        else
                        {
                            Model.Machine.SlotMachineBase.spinOutcomeSymbols[rowIndexes[k], colIndexes[j]] = Model.Machine.SlotMachineBase.xpSymbolId;
                            Model.Machine.SlotMachineBase.xpSymbolWinned++;
                            matchedSymbols[colIndexes[j] * Model.Machine.SlotMachineBase.rowCount + rowIndexes[k]] = -1;
                            lastUsedColIndex = j;
                            found = true;
                            break;
                        }
                    }

                }
                if (found)
                {
                    break;
                }
            }
        }
    }
}
