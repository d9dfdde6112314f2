/*
 * Produces the symbols of one spin and turns them into payline symbol rows. SpinOutcomeBase sums
 * each column of the normal and special symbol counts into a reel size and picks a random stop per
 * reel. It reads rowCount consecutive symbols from reelConfiguration with wrap-around and stores
 * the grid in the shared spinOutcomeSymbols. GetSpinOutcomePaylines maps grid positions to payline
 * slots, or fills the suffix tree when all paylines are played. Some ISpinOutcome implementations
 * rewrite the grid or a copy of it first: expanding wilds fill whole columns, sticky wilds persist
 * between spins, and random wilds are placed by weighted column draws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Model.Machine
{
    /// <summary>
    /// Spin outcome calculator for Basic Machine
    /// </summary>
    public class SpinOutcomeBase : SlotMachineBase
    {
        #region Spin outcome calculations

        int[] generatedNumber;
        protected List<System.Random> seeds = new List<System.Random>();
        protected List<System.Random> randoms = new List<System.Random>();
        int[] reelSizes;
        /// <summary>
        /// Creates one generator per column. The seed of generator i mixes the current clock ticks
        /// with the first value of a Random seeded with i. columnCount must be set before
        /// construction, or no generators are created.
        /// </summary>
        public SpinOutcomeBase()
        {
            for (int i = 0; i < columnCount; i++)
            {
                seeds.Add(new System.Random(i));
                randoms.Add(new System.Random((int)System.DateTime.Now.Ticks + seeds[i].Next()));
            }
        }


        /// <summary>
        /// Reel sizes and stops are recomputed on every call, so changes to the count tables take
        /// effect on the next spin.
        /// </summary>
        protected void GetSpinOutcomeSymbols()
        {
            GetReelSizes();
            GenerateRandomNumbers();
            int[,] tempSpinOutcomeSymbols = new int[rowCount, columnCount];

            // Example: with reel size 10, stop 8 and rowCount 3, the column reads positions 8, 9
            // and 0, top row first.
            for (int y = 0; y < columnCount; y++)
            {
                int counter = generatedNumber[y];
                for (int x = 0; x < rowCount; x++)
                {
                    if (counter > (reelSizes[y] - 1))
                    {
                        counter = 0;
                    }
                    tempSpinOutcomeSymbols[x, y] = reelConfiguration[y][counter];
                    counter++;
                }
            }

            spinOutcomeSymbols = tempSpinOutcomeSymbols;
        }


        /// <summary>
        /// Grid positions are numbered column by column: position p is row p % rowCount of column p
        /// / rowCount. With 3 rows, position 7 is row 1, column 2.
        /// </summary>
        public int[,] GetSpinOutcomePaylines(int[,] outcomeSymbols)
        {
            int paylineCount = SlotMachineBase.paylineCount;

            // When all paylines are played, the symbols go into the value of each node of
            // leftSuffixTree from node 1 on, and null is returned instead of a payline array.
            if (allPaylines)
            {
                for (int i = 1; i < leftSuffixTree.Count; i++)
                {
                    int reelIndex_outputYaxis = leftSuffixTree[i].reelIndex % rowCount;
                    int reelIndex_outputXaxis = (leftSuffixTree[i].reelIndex - reelIndex_outputYaxis) / rowCount;
                    leftSuffixTree[i].value = outcomeSymbols[reelIndex_outputYaxis, reelIndex_outputXaxis];
                }
                return null;
            }
            else
            {
                // One row per payline and one symbol per column, each taken from the grid cell
                // that paylineGroup names.
                int[,] paylines = new int[paylineCount, columnCount];
                for (int i = 0; i < paylineCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        int reelIndex_outputYaxis = paylineGroup[i, j] % rowCount;
                        int reelIndex_outputXaxis = (paylineGroup[i, j] - reelIndex_outputYaxis) / rowCount;
                        //we dont care about row location, as paylines are created over symbols conatined within the single column
                        paylines[i, j] = outcomeSymbols[reelIndex_outputYaxis, reelIndex_outputXaxis];
                    }
                }
                return paylines;
            }
        }

        void GenerateRandomNumbers()
        {
            generatedNumber = new int[columnCount];
            for (int x = 0; x < columnCount; x++)
            {
                // Each stop falls in 0 to reelSize - 1 for its reel.
                generatedNumber[x] = randoms[x].Next(0, reelSizes[x]);
            }
        }

        /// <summary>
        /// Both count tables must have columnCount columns. A column with 20 normal and 2 special
        /// symbols gives a reel size of 22.
        /// </summary>
        void GetReelSizes()
        {
            reelSizes = new int[columnCount];
            for (int y = 0; y < reelSizes.Length; y++)
            {
                for (int i = 0; i < symbolCountForReel.GetLength(0); i++)
                {
                    reelSizes[y] += symbolCountForReel[i, y];
                }
                for (int i = 0; i < specialSymbolCount.GetLength(0); i++)
                {
                    reelSizes[y] += specialSymbolCount[i, y];
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Spin Outcome calculator with conditional expanding wilds
    /// </summary>
    public class SpinOutcomeExpandingWildC : SpinOutcomeBase, ISpinOutcome
    {
        public SpinOutcomeExpandingWildC()
        {
        }

        /// <summary>
        /// Get Spin Outcome
        /// </summary>
        /// <returns>Pay lines</returns>
        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();
            return GetSpinOutcomePaylines(spinOutcomeSymbols);
        }
    }

    /// <summary>
    /// Spin Outcome calculator with fully dependent expanding wilds
    /// </summary>
    public class SpinOutcomeExpandingWildUC : SpinOutcomeBase, ISpinOutcome
    {
        /// <summary>
        /// Columns that are always wild, or null when the math model lists none.
        /// </summary>
        bool[] fullWild;

        public SpinOutcomeExpandingWildUC()
        {
            fullWild = null;
            SlotMachineBase.stickyWildColumn = null;
        }

        /// <summary>
        /// The same array is also published as stickyWildColumn in the shared state.
        /// </summary>
        public SpinOutcomeExpandingWildUC(bool[] _fullWild)
        {
            fullWild = _fullWild;
            SlotMachineBase.stickyWildColumn = _fullWild;
        }

        /// <summary>
        /// Works on a copy, so spinOutcomeSymbols keeps the drawn symbols while the paylines see
        /// the expanded wilds. Any column holding a 0 becomes all 0, and so does every column
        /// marked in fullWild.
        /// </summary>
        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();
            int[,] localOutcomeSymbols = new int[rowCount, columnCount];
            for (int x = 0; x < rowCount; x++)
                for (int y = 0; y < columnCount; y++)
                    localOutcomeSymbols[x, y] = spinOutcomeSymbols[x, y];

            for (int y = 0; y < columnCount; y++)
            {
                bool wild = false;
                for (int x = 0; x < rowCount; x++)
                {
                    if (localOutcomeSymbols[x, y] == 0)
                    {
                        wild = true;
                        break;
                    }
                }
                if (wild)
                {
                    for (int x = 0; x < rowCount; x++)
                    {
                        localOutcomeSymbols[x, y] = 0;
                    }
                }

                if (fullWild != null)
                {
                    if (fullWild[y])
                    {
                        for (int x = 0; x < rowCount; x++)
                        {
                            localOutcomeSymbols[x, y] = 0;
                        }
                    }
                }
            }

            return GetSpinOutcomePaylines(localOutcomeSymbols);
        }
    }

    public class SpinOutcomeNudge : SpinOutcomeBase, ISpinOutcome
    {
        public SpinOutcomeNudge()
        {
        }

        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();
            return GetSpinOutcomePaylines(spinOutcomeSymbols);
        }
    }

    public class SpinOutcomeBasic : SpinOutcomeBase, ISpinOutcome
    {
        public SpinOutcomeBasic()
        {
        }

        public SpinOutcomeBasic(bool[] _fullWild)
        {
            SlotMachineBase.stickyWildColumn = _fullWild;
        }

        /// <summary>
        /// Get Spin Outcome
        /// </summary>
        /// <returns>Pay lines</returns>
        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();
            return GetSpinOutcomePaylines(spinOutcomeSymbols);
        }
    }

    public class SpinOutcomeSticky : SpinOutcomeBase, ISpinOutcome
    {
        /// <summary>
        /// Holds 1 for each grid position where a wild has landed. It lasts as long as this object,
        /// so a wild never leaves its position.
        /// </summary>
        int[] previousWildPositions;
        public SpinOutcomeSticky()
        {
        }

        /// <summary>
        /// Get Spin Outcome
        /// </summary>
        /// <returns>Pay lines</returns>
        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();
            // This is the shared array itself, not a copy, so the sticky wilds are written into
            // spinOutcomeSymbols too.
            int[,] sOutcomeSymbols = SlotMachineBase.spinOutcomeSymbols;
            OutcomeSymbolsStickyWild(ref sOutcomeSymbols);
            return GetSpinOutcomePaylines(sOutcomeSymbols);
        }

        void OutcomeSymbolsStickyWild(ref int[,] lOutcomeSymbols)
        {
            // The first spin only records where wilds landed, since no earlier wilds exist to
            // apply.
            if (previousWildPositions == null)
            {
                previousWildPositions = new int[(columnCount) * (rowCount)];
                for (int i = 0; i < ((columnCount) * (rowCount)); i++)
                {
                    int row = i % rowCount;
                    int column = (i - row) / rowCount;

                    if (lOutcomeSymbols[row, column] == 0)
                        previousWildPositions[i] = 1;
                    else
                        previousWildPositions[i] = 0;
                }

                return;
            }

            // Later spins add new wilds to the record, then set every recorded position to 0.
            for (int i = 0; i < ((columnCount) * (rowCount)); i++)
            {
                int row = i % rowCount;
                int column = (i - row) / rowCount;

                if (lOutcomeSymbols[row, column] == 0)
                    previousWildPositions[i] = 1;

                if (previousWildPositions[i] == 1)
                    lOutcomeSymbols[row, column] = 0;
            }
        }
    }

    public class SpinOutcomeRandomWild : SpinOutcomeBase, ISpinOutcome
    {
        /// <summary>
        /// Copy of the grid with placed random wilds set to 0. It is sized at construction from
        /// rowCount and columnCount.
        /// </summary>
        int[,] localOutcomeSymbols;
        public float[] randomWildCountProbabilities;
        public float[] randomWildColumnProbabilities;
        public int[] randomWildCountAwarded;
        System.Random seed;
        System.Random random;

        public SpinOutcomeRandomWild(float[] iWildCountProbabilties, int[] iWildCountAwarded, float[] iColumnProbabilities)
        {
            randomWildCountProbabilities = iWildCountProbabilties;
            randomWildCountAwarded = iWildCountAwarded;
            randomWildColumnProbabilities = iColumnProbabilities;
            localOutcomeSymbols = new int[rowCount, columnCount];
            seed = new System.Random((int)System.DateTime.Now.Ticks & 266530831);
            random = new System.Random((int)System.DateTime.Now.Ticks + seed.Next());
        }

        /// <summary>
        /// After this call, spinOutcomeSymbols keeps the drawn ids plus randomWildId on placed
        /// cells, while the paylines are built from the copy.
        /// </summary>
        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();
            AddRandomWilds();
            return GetSpinOutcomePaylines(localOutcomeSymbols);
        }

        public void AddRandomWilds()
        {
            // Draws a value from 0.01 to 1.00 and matches it against cumulative count
            // probabilities. With probabilities 0.5, 0.3, 0.2 and awards 0, 1, 2, a draw of 0.65
            // passes 0.5 and stops at 0.8, giving 1 wild. If the sum never reaches the draw, no
            // wilds are awarded.
            float randomProbabilityIndex = random.Next(1, 101) * 0.01f;
            int wildsToBeAwarded = 0;
            float probability = 0.0f;
            for (int i = 0; i < randomWildCountProbabilities.Length; i++)
            {
                probability += randomWildCountProbabilities[i];
                if (randomProbabilityIndex <= probability)
                {
                    wildsToBeAwarded = randomWildCountAwarded[i];
                    break;
                }
            }

            //Create temp local outcome symbols
            for (int x = 0; x < rowCount; x++)
                for (int y = 0; y < columnCount; y++)
                    localOutcomeSymbols[x, y] = spinOutcomeSymbols[x, y];

            for (int i = 0; i < wildsToBeAwarded; i++)
            {
                // Column weights are copied fresh for each wild, so a column found full while
                // placing one wild is tried again for the next.
                float[] columnProbabilities = new float[randomWildColumnProbabilities.Length];
                for (int j = 0; j < randomWildColumnProbabilities.Length; j++)
                {
                    columnProbabilities[j] = randomWildColumnProbabilities[j];
                }

                // Rows of the chosen column are tried in shuffled order, so the wild does not
                // favour the top row.
                int[] randomIndexArray = new int[rowCount];
                for (int j = 0; j < rowCount; j++)
                {
                    randomIndexArray[j] = j;
                }
                ShuffleArray(randomIndexArray);

                bool retry = true;
                while (retry)
                {
                    retry = false;

                    // Here the draw is 1 to 100 and the weights are scaled by 100 to match. If no
                    // column is chosen, the draw repeats.
                    randomProbabilityIndex = random.Next(1, 101);
                    int chosenColumn = -1;


                    probability = 0.0f;
                    for (int j = 0; j < columnProbabilities.Length; j++)
                    {
                        probability += (columnProbabilities[j] * 100);
                        if (randomProbabilityIndex <= probability)
                        {
                            chosenColumn = j;
                            break;
                        }
                    }

                    if (chosenColumn == -1)
                    {
                        retry = true;
                        continue;
                    }

                    for (int t = 0; t < rowCount; t++)
                    {
                        int x = localOutcomeSymbols[randomIndexArray[t], chosenColumn];
                        // A cell can take the wild only if it is not already wild, scatter or
                        // either bonus symbol.
                        if (x != 0 && x != scatterId && x != bonusId && x != bonusId2)
                        {
                            localOutcomeSymbols[randomIndexArray[t], chosenColumn] = 0;
                            // Marks the shared grid so later code can tell a random wild from a
                            // drawn one, while the copy holds 0 for the paylines.
                            spinOutcomeSymbols[randomIndexArray[t], chosenColumn] += randomWildId;
                            break;
                        }
                        else if (t == rowCount - 1)
                        {
                            // The column has no free cell, so its weight is split equally among
                            // the columns still weighted and the draw repeats. Example: weights
                            // 0.5, 0.3, 0.2 with column 0 full become 0, 0.55, 0.45.
                            int nonZeroProbabilities = 0;
                            float distributionAmount = columnProbabilities[chosenColumn];

                            columnProbabilities[chosenColumn] = 0;

                            for (int j = 0; j < randomWildColumnProbabilities.Length; j++)
                            {
                                if (columnProbabilities[j] != 0)
                                    nonZeroProbabilities++;
                            }

                            // No column has a free cell left, so the remaining wilds cannot be placed.
                            if (nonZeroProbabilities == 0)
                                return;

                            distributionAmount /= nonZeroProbabilities;

                            float totalProbabilities = 0f;

                            for (int j = 0; j < randomWildColumnProbabilities.Length; j++)
                            {
                                if (columnProbabilities[j] != 0)
                                {
                                    columnProbabilities[j] += distributionAmount;
                                    totalProbabilities += columnProbabilities[j];
                                }
                            }

                            // Floating-point rounding can leave the sum slightly off 1; the
                            // difference is added to the last column.
                            if (totalProbabilities != 1f)
                            {
                                float error = 1 - totalProbabilities;

                                columnProbabilities[randomWildColumnProbabilities.Length - 1] += error;
                            }
                            retry = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fisher-Yates shuffle in place, using this object's generator.
        /// </summary>
        private void ShuffleArray(int[] iArray)
        {
            for (var t = iArray.Length; t > 0; t--)
            {
                int randomIndex = random.Next(0, t);
                var temp = iArray[randomIndex];
                iArray[randomIndex] = iArray[t - 1];
                iArray[t - 1] = temp;
            }
        }
    }

    public class SpinOutcomeSplitMultiple : SpinOutcomeBase, ISpinOutcome
    {
        public SpinOutcomeSplitMultiple()
        {

        }

        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();

            return GetSpinOutcomePaylines(spinOutcomeSymbols);
        }
    }

    public class SpinOutcomeSplitSingle : SpinOutcomeBase, ISpinOutcome
    {
        public SpinOutcomeSplitSingle()
        {

        }

        public int[,] GetPaylinesCurrentSpin()
        {
            GetSpinOutcomeSymbols();

            return GetSpinOutcomePaylines(spinOutcomeSymbols);
        }
    }
}
