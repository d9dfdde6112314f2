/*
 * Builds one symbol strip per reel column in reelConfiguration, sized and filled from the per-reel
 * symbol counts and then rearranged by one of four variants. ReelConfiguratorBase holds the shared
 * steps: sizing, laying symbols out in id order, and spacing scatter and bonus symbols rowCount
 * apart. It also holds insert, remove and rotate helpers, all of which work through one
 * modifierList buffer. Each variant's ReelConfigurationSetup fills and then shuffles every column
 * in turn. Basic shuffles the whole strip, SplitMultiple puts split symbols first, Stacked
 * reinserts wilds and group symbols in blocks, and Expanding flanks each wild with plain symbols.
 * Each column draws from its own Random.
 */
using System;
using System.Collections.Generic;
using Network.Data;
using UnityEngine;
using Random = System.Random;

namespace Model.Machine
{
    public class ReelConfiguratorBase : SlotMachineBase
    {
        /// <summary>
        /// Indexed by column. seeds gives each column a fixed extra offset, so generators created
        /// in the same tick still differ.
        /// </summary>
        protected List<Random> seeds = new List<Random>();
        protected List<Random> randoms = new List<Random>();

        /// <summary>
        /// Scratch buffer used by every array edit below. Each helper clears it first, so those
        /// helpers must not be interleaved.
        /// </summary>
        BetterList<int> modifierList = new BetterList<int>();

		protected ReelConfiguratorBase()
        {
            RandomGeneratorInitialize();

            reelConfiguration = new int[columnCount][];

            for (int column = 0; column < columnCount; column++)
            {
                ArrayInitialize(0, column);
            }
        }

        /// <summary>
        /// Like the default constructor, but each strip gets extra slots for split symbols, summed
        /// down that column of both tables. For example, split counts 2 and 1 in a column add 3
        /// slots.
        /// </summary>
        protected ReelConfiguratorBase(int[,] splitDoubleFrequency, int[,] splitTripleFrequency)
        {
            RandomGeneratorInitialize();

            reelConfiguration = new int[columnCount][];


            for (int column = 0; column < columnCount; column++)
            {
                int extraLength = 0;

                for (int i = 0; i < splitDoubleFrequency.GetLength(0); i++)
                {
                    extraLength += splitDoubleFrequency[i, column];
                }

                for (int i = 0; i < splitTripleFrequency.GetLength(0); i++)
                {
                    extraLength += splitTripleFrequency[i, column];
                }

                ArrayInitialize(extraLength, column);

            }
        }

        private void RandomGeneratorInitialize()
        {
            for (int column = 0; column < columnCount; column++)
            {
                seeds.Add(new Random(column));
                // Ticks are truncated to int and offset by one draw from the column's fixed-seed
                // generator.
                randoms.Add(new Random(((int)DateTime.Now.Ticks) + seeds[column].Next()));
            }
        }

        /// <summary>
        /// Length is every normal symbol count plus every special symbol count for this column,
        /// plus extraLength. For example, counts 5, 4, 4 and 2 scatters give 15 slots.
        /// </summary>
        protected void ArrayInitialize(int extraLength, int ColumnNumber)
        {
            int length = 0;
            for (int i = 0; i < nSymbols; i++)
            {
                length += symbolCountForReel[i, ColumnNumber];
            }

            for (int i = 0; i < specialSymbolCount.GetLength(0); i++)
            {
                length += specialSymbolCount[i, ColumnNumber];
            }

            reelConfiguration [ColumnNumber] = new int[ length + extraLength];
        }

        /// <summary>
        /// Writes symbols in id order from startIndex: each symbol j is repeated
        /// symbolCountForReel[j, column] times, then each special symbol follows with id scatterId
        /// plus its row in specialSymbolCount. With counts 2 and 3 the strip begins 0, 0, 1, 1, 1.
        /// The array must already be large enough for all of them.
        /// </summary>
        protected void ReelConfigurationInitialSetup(ref int[] reel, int ColumnNumber, int startIndex)
        {

            int specialSymbolOffset = scatterId;
            int tempIndex = startIndex;

            //normal symbol setup
            for (int j = 0; j < nSymbols; j++)
            {
                for (int i = 0; i < symbolCountForReel[j, ColumnNumber]; i++)
                {
                    reel[tempIndex] = j;
                    tempIndex++;
                }
            }

            for (int symbolNumber = 0; symbolNumber < specialSymbolCount.GetLength(0); symbolNumber++)
            {
                for (int j = 0; j < specialSymbolCount[symbolNumber, ColumnNumber]; j++)
                {
                    reel[tempIndex] = specialSymbolOffset + symbolNumber;
                    tempIndex++;
                }
            }
        }

        /// <summary>
        /// Takes every 99, 100 and 101 out of the strip, then puts them back rowCount positions
        /// apart from startIndex, so two of them can never show in one window. When the position
        /// reaches the last index or passes the end of the list it goes back to startIndex.
        /// </summary>
        protected void RemoveAdjacentScatter(ref int[] tempReel, int startIndex, int reelNumber)
        {
            int orignalStartIndex = startIndex;

            modifierList.Clear();

            for (int i = 0; i < tempReel.Length; i++)
            {
                modifierList.Add(tempReel[i]);
            }

            modifierList.RemoveAll(ContainsScatter);
			modifierList.RemoveAll(ContainsBonus);
			modifierList.RemoveAll(ContainsBonus2);

            for (int symbolNumber = 0; symbolNumber < specialSymbolCount.GetLength(0); symbolNumber++)
            {
                for (int j = 0; j < specialSymbolCount[symbolNumber, reelNumber]; j++)
                {
                    // Goes back to the first position once stepping by rowCount would run past the
                    // list.
                    if (startIndex == tempReel.Length - 1 || startIndex > modifierList.Count)
                    {
                        startIndex = orignalStartIndex;
                    }
					
					// Special row 0 maps to scatterId, row 1 to bonusId and row 2 to bonusId2.
					if(symbolNumber==0)
					{
                   	 	modifierList.Insert(startIndex, scatterId);
					}
					else if(symbolNumber==1)
					{
						modifierList.Insert(startIndex, bonusId);
					}
                    else if (symbolNumber == 2)
                    {
                        modifierList.Insert(startIndex, bonusId2);
                    }
						
					
                    // Each insert lands rowCount places after the previous one in the growing
                    // list. With rowCount 3 and start 0 the specials land at 0, 3 and 6, with two
                    // other symbols between each pair.
                    startIndex += rowCount;
                }
            }

            // Each special removed above was inserted again, so the strip keeps its length when
            // the counts match.
            Array.Resize(ref tempReel, modifierList.Count);

            for (int i = 0; i < modifierList.Count; i++)
            {
                tempReel[i] = modifierList[i];
            }
        }
		
		/// <summary>
		/// Drops every scatter and shrinks the strip by that many entries. Bonus symbols are left
		/// where they are.
		/// </summary>
		public void RemoveScatterSymbols(ref int[] tempReel, int startIndex, int reelNumber)
        {
            int orignalStartIndex = startIndex;

            modifierList.Clear();

            for (int i = 0; i < tempReel.Length; i++)
            {
                modifierList.Add(tempReel[i]);
            }

            modifierList.RemoveAll(ContainsScatter);

			Array.Resize(ref tempReel, modifierList.Count);
			
			for (int i = 0; i < modifierList.Count; i++)
            {
                tempReel[i] = modifierList[i];
            }
        }

        /// <summary>
        /// Removes one occurrence of item and shrinks the strip by one. ShuffleList calls this once
        /// per copy it takes out.
        /// </summary>
        protected void Remove(ref int[] array, int item)
        {
            modifierList.Clear();

            for (int i = 0; i < array.Length; i++)
            {
                modifierList.Add(array[i]);
            }

            modifierList.Remove(item);
            Array.Resize(ref array, modifierList.Count);

            for (int i = 0; i < modifierList.Count; i++)
            {
                array[i] = modifierList[i];
            }
        }

        /// <summary>
        /// Inserts item before index and grows the strip by one, moving later entries up.
        /// </summary>
        protected void Insert(ref int[] array, int index, int item)
        {
            modifierList.Clear();

            for (int i = 0; i < array.Length; i++)
            {
                modifierList.Add(array[i]);
            }

            modifierList.Insert(index, item);
            Array.Resize(ref array, modifierList.Count);

            for (int i = 0; i < modifierList.Count; i++)
            {
                array[i] = modifierList[i];
            }
        }

		protected bool ContainsScatter(int x)
		{
			return x == scatterId;
		}

		protected bool ContainsBonus(int x)
		{
			return x == bonusId;
		}

        protected bool ContainsBonus2(int x)
        {
            return x == bonusId2;
        }



        /// <summary>
        /// Rotates by one so the last entry comes to the front. The ref and plain overloads act
        /// alike, because the contents are changed in place.
        /// </summary>
        protected void ShiftRight(int[] array)
        {
            int lastElement = array[array.Length - 1];

            for (int i = array.Length - 1; i >= 1; i--)
            {
                array[i] = array[i - 1];
            }
            array[0] = lastElement;
        }

        protected void ShiftRight(ref int[] array)
        {
            int lastElement = array[array.Length - 1];

            for (int i = array.Length - 1; i >= 1; i--)
            {
                array[i] = array[i - 1];
            }
            array[0] = lastElement;
        }

        protected void ShiftRight(ref List<int> array)
        {
            int lastElement = array[array.Count - 1];

            for (int i = array.Count - 1; i >= 1; i--)
            {
                array[i] = array[i - 1];
            }
            array[0] = lastElement;
        }

        /// <summary>
        /// Rotates by one the other way, moving the first entry to the end.
        /// </summary>
        protected void ShiftLeft(ref List<int> array)
        {
            int firstElement = array[0];

            for (int i = 0; i < array.Count - 1; i++)
            {
                array[i] = array[i + 1];
            }

            array[array.Count - 1] = firstElement;
        }
        protected void ShiftLeft(int[] array)
        {
            int firstElement = array[0];

            for (int i = 0; i < array.Length - 1; i++)
            {
                array[i] = array[i + 1];
            }

            array[array.Length - 1] = firstElement;
        }

        protected void ShiftLeft(ref int[] array)
        {
            int firstElement = array[0];

            for (int i = 0; i < array.Length - 1; i++)
            {
                array[i] = array[i + 1];
            }

            array[array.Length - 1] = firstElement;
        }
    }

    public class ReelConfiguratorStacked : ReelConfiguratorBase, IReelConfigurator
    {
        /// <summary>
        /// Symbols 1 to nGroupSymbols are placed as stacked blocks. Symbol 0 is stacked too when
        /// either wild flag is set.
        /// </summary>
        int nGroupSymbols;
        bool isGroupWild;
        bool isNudgeWild;

        public ReelConfiguratorStacked( int _nGroupSymbols, bool _isGroupWild, bool _isNudgeWild )
        {
            nGroupSymbols = _nGroupSymbols;
            isGroupWild = _isGroupWild;
            isNudgeWild = _isNudgeWild;
        }

        public void ReelConfigurationSetup()
        {
            for (int column = 0; column < columnCount; column++)
            {
                ReelConfigurationInitialSetup(ref reelConfiguration[column], column, 0);

                this.ShuffleList(ref reelConfiguration[column], column);
            }
        }

        /// <summary>
        /// Expects a strip laid out in id order. Grouped symbols stay out of the shuffle, every
        /// grouped copy is then removed, and the copies return as blocks of groupMemberCountPerReel
        /// at random places.
        /// </summary>
        public void ShuffleList( ref int[] reel, int reelNumber )
        {
            int eligibleReelCount = 0;

            // When wilds are not grouped, rotating left once per wild moves them from the front to
            // the end. The front then holds only the group symbols counted in eligibleReelCount.
            if ( !( isGroupWild || isNudgeWild ) )
            {
                for ( int i = 0; i < symbolCountForReel[0, reelNumber]; i++ )
                {
                    this.ShiftLeft( ref reel );
                }
            }
            else
            {
                eligibleReelCount += symbolCountForReel[0, reelNumber];
            }

            for ( int groupSymID = 1; groupSymID <= nGroupSymbols; groupSymID++ )
            {
                eligibleReelCount += symbolCountForReel[groupSymID, reelNumber];
            }

            // eligibleReelCount, the number of leading grouped entries, is passed to the shuffle
            // and is also the first position for reinserting specials.
            CollectionShuffler.ShuffleArray( ref reel, eligibleReelCount, randoms[reelNumber] );

            this.RemoveAdjacentScatter( ref reel, eligibleReelCount, reelNumber );

            // Every grouped copy is taken out here, and the block placement below puts them back.
            if ( isGroupWild || isNudgeWild )
            {
                for ( int i = 0; i < symbolCountForReel[0, reelNumber]; i++ )
                {
                    this.Remove( ref reel, 0 ); // remove wilds
                }
            }
            for ( int groupSymID = 1; groupSymID <= nGroupSymbols; groupSymID++ )
            {
                for ( int i = 0; i < symbolCountForReel[groupSymID, reelNumber]; i++ )
                {
                    this.Remove( ref reel, groupSymID );
                }
            }
            if ( isNudgeWild )
            {
                // Counts whole blocks only. 6 wilds in groups of 3 give 2 blocks, and 7 wilds also
                // give 2, so one wild is not put back.
                int groupCount = symbolCountForReel[ 0, reelNumber ] / groupMemberCountPerReel[ 0, reelNumber ];

                for ( int i = 0; i < groupCount; i++ )
                {
                    int startPos = 0;
                    bool positionFound = false;

                    // Looks for a start whose rowCount entries forward and backward, wrapping at
                    // the strip ends, hold no scatter or bonus. Each hit nudges startPos back or
                    // forward by one, and running off either end draws a new random start.
                    while ( !positionFound )
                    {
                        startPos = randoms[reelNumber].Next( 0, reel.Length );
                        positionFound = true;

                        for ( int j = 0; j < rowCount; j++ )
                        {
                            int checkIndex = startPos + j;
                            if ( checkIndex >= reel.Length )
                            {
                                checkIndex = j;
                            }
                            if ( reel[checkIndex] == scatterId || reel[checkIndex] == bonusId )
                            {
                                startPos--;
                                if ( startPos < 0 )
                                {
                                    positionFound = false;
                                    break;
                                }
                            }

                            checkIndex = startPos - j;
                            if ( checkIndex < 0 )
                            {
                                checkIndex = reel.Length - j - 1;
                            }
                            if ( reel[checkIndex] == scatterId || reel[checkIndex] == bonusId )
                            {
                                startPos++;
                                if ( startPos == reel.Length )
                                {
                                    positionFound = false;
                                    break;
                                }
                            }
                        }
                    }

                    // Repeated inserts at the same index form one run of wilds just before the
                    // entry that was at startPos.
                    for ( int j = 0; j < groupMemberCountPerReel[ 0, reelNumber ]; j++ )
                    {
                        this.Insert( ref reel, startPos, 0 );
                    }
                }
            }
            else if ( isGroupWild )
            {
                int groupCount = symbolCountForReel[ 0, reelNumber ] / groupMemberCountPerReel[ 0, reelNumber ];

                for ( int i = 0; i < groupCount; i++ )
                {
                    // Steps past wild entries so the block goes before a non-wild, drawing a new
                    // random start on reaching the end. The Length check keeps an empty strip from
                    // being read.
                    int startPos = randoms[reelNumber].Next( 0, reel.Length );

                    while ( reel.Length != 0 && reel[startPos] == 0 )
                    {
                        startPos++;
                        if ( startPos == reel.Length )
                        {
                            startPos = randoms[reelNumber].Next( 0, reel.Length );
                        }
                    }

                    for ( int j = 0; j < groupMemberCountPerReel[ 0, reelNumber ]; j++ )
                    {
                        this.Insert( ref reel, startPos, 0 );
                    }
                }
            }
            for ( int groupSymID = 1; groupSymID <= nGroupSymbols; groupSymID++ )
            {
                // Whole blocks only. For example, 9 copies in groups of 4 give 2 blocks, so 8
                // copies go back.
                int groupCount = symbolCountForReel[ groupSymID, reelNumber ] / groupMemberCountPerReel[ groupSymID, reelNumber ];

                for ( int i = 0; i < groupCount; i++ )
                {
                    int startPos = randoms[reelNumber].Next( 0, reel.Length );

                    // Advances to an entry with a higher id, so the block sits before a
                    // later-numbered symbol and never before a wild or an equal or lower group id.
                    while ( reel[startPos] <= groupSymID )
                    {
                        startPos++;
                        if ( startPos == reel.Length )
                        {
                            startPos = randoms[reelNumber].Next( 0, reel.Length );
                        }
                    }

                    for ( int j = 0; j < groupMemberCountPerReel[ groupSymID, reelNumber ]; j++ )
                    {
                        this.Insert( ref reel, startPos, groupSymID );
                    }
                }
            }
        }
    }

    public class ReelConfiguratorExpanding : ReelConfiguratorBase, IReelConfigurator
    {
        public ReelConfiguratorExpanding()
        {
        }

        public void ReelConfigurationSetup()
        {
            for (int column = 0; column < columnCount; column++)
            {
                ReelConfigurationInitialSetup(ref reelConfiguration[column], column, 0);
                this.ShuffleList(ref reelConfiguration[column], column);
            }
        }

        public void ShuffleList(ref int[] reel, int reelNumber)
        {
            // Wilds were laid out first, so wildCount is where the other symbols begin. Both the
            // shuffle and the special reinsert start from that offset.
            CollectionShuffler.ShuffleArray(ref reel, symbolCountForReel[0, reelNumber], randoms[reelNumber]);
            int wildCount = symbolCountForReel[0, reelNumber];

            RemoveAdjacentScatter(ref reel, wildCount, reelNumber);


            // A wild covers a window of rowCount cells, so rowCount-1 cells on each side of it get
            // filled.
            int expansionLength = rowCount - 1;

            // In reel2, 0 means an empty slot, so placed wilds are marked 50 until the end to tell
            // them apart from empty slots.
            int[] reel2 = new int[reel.Length];

            int reelSize = reel.Length;
            // Number of whole rowCount-long blocks. For example, 20 entries with rowCount 3 give
            // (20-2)/3 = 6.
            int expandingReelSize = (reelSize - (reelSize % (expansionLength + 1))) / (expansionLength + 1);

            int index = wildCount;

            for (int i = 0; i < wildCount; i++)
            {
                int initPos = randoms[reelNumber].Next(0, expandingReelSize);
                // The wild sits on the last cell of its block, so block 4 with rowCount 3 gives
                // 14. Because of that, startPos - j never drops below 0, while forward positions
                // wrap by modulo.
                int startPos = (initPos * (expansionLength + 1)) + expansionLength;

                // A block that already holds a wild is drawn again, since i-- repeats this wild.
                if (reel2[startPos] != 50)
                {
                    reel2[startPos] = 50;

                    for (int j = 1; j <= expansionLength; j++)
                    {
                        int forwardPos = (startPos + j) % reel2.Length;
                        int reversePos = startPos - j;

                        // index walks the strip from wildCount and skips scatter and bonus
                        // entries, so only plain symbols flank a wild. A neighbour slot that is
                        // already filled keeps its entry and consumes nothing.
                        while (reel[index] == scatterId || reel[index] == bonusId)
                        {
                            index++;
                        }

                        if (reel2[forwardPos] == 0)
                        {
                            reel2[forwardPos] = reel[index];
                            index++;
                        }

                        while (reel[index] == scatterId || reel[index] == bonusId)
                        {
                            index++;
                        }

                        if (reel2[reversePos] == 0)
                        {
                            reel2[reversePos] = reel[index];
                            index++;
                        }
                    }
                }
                else
                {
                    i--;
                }

            }

            // Entries before index that were skipped specials go to the first empty slot at or
            // after startScatter, which then jumps rowCount ahead to keep them apart. Entries from
            // index onward fill empty slots in order.
            int startScatter = 0;
            int startNormal = 0;
            for (int i = wildCount; i < reel2.Length; i++)
            {
                if (i <= (index - 1))
                {
                    if (reel[i] == scatterId || reel[i] == bonusId)
                    {
                        for (int j = startScatter; j < reel2.Length; j++)
                        {
                            if (reel2[j] == 0)
                            {
                                reel2[j] = reel[i];
                                startScatter = j + rowCount;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = startNormal; j < reel2.Length; j++)
                    {
                        if (reel2[j] == 0)
                        {
                            reel2[j] = reel[i];
                            startNormal = j + 1;
                            break;
                        }
                    }
                }

            }
            // Placeholders become wild id 0 as the result is copied back into the strip.
            for (int i = 0; i < reel2.Length; i++)
            {
                if (reel2[i] == 50)
                {
                    reel2[i] = 0;
                }

                reel[i] = reel2[i];
            }
        }
    }

    public class ReelConfiguratorBasic : ReelConfiguratorBase, IReelConfigurator
    {
        public ReelConfiguratorBasic()
        {
        }

        public void ReelConfigurationSetup()
        {
            for (int column = 0; column < columnCount; column++)
            {
                ReelConfigurationInitialSetup(ref reelConfiguration[column], column, 0);
                this.ShuffleList(ref reelConfiguration[column], column);
            }
        }

        /// <summary>
        /// Shuffles the whole strip and reinserts specials starting at position 0.
        /// </summary>
        public void ShuffleList(ref int[] reel, int reelNumber)
        {
            CollectionShuffler.ShuffleArray(ref reel, randoms[reelNumber]);
            this.RemoveAdjacentScatter(ref reel, 0, reelNumber);
        }
    }

    public class ReelConfiguratorSplitMultiple : ReelConfiguratorBase, IReelConfigurator
    {
        /// <summary>
        /// Per-column copy counts for each split symbol, one row per split kind.
        /// </summary>
        int[,] splitDouble;
        int[,] splitTriple;

		public ReelConfiguratorSplitMultiple(int[,] iSplitDouble,int[,] iSplitTriple)
                :base(iSplitDouble,iSplitTriple)
        {
            splitDouble = iSplitDouble;
            splitTriple = iSplitTriple;
        }

        public void ReelConfigurationSetup()
        {
            for (int column = 0; column < columnCount; column++)
            {
                ReelConfigurationSplitInitialSetup(ref reelConfiguration[column], column);
                this.ShuffleList(ref reelConfiguration[column], column);
            }
        }

        /// <summary>
        /// Puts the double split ids (splitIdDouble plus row) first, then the triple ones
        /// (splitIdTriple plus row), then the usual layout from position i. The constructor already
        /// sized the strip for all three parts.
        /// </summary>
        protected void ReelConfigurationSplitInitialSetup(ref int[] reel, int ColumnNumber)
        {
            int i = 0;
            for (int indexSplit = 0; indexSplit < splitDouble.GetLength(0); indexSplit++)
            {
                for (int j = 0; j < splitDouble[indexSplit, ColumnNumber]; j++)
                {
                    reel[i] = indexSplit + splitIdDouble;
                    i++;
                }
            }

            for (int indexSplit = 0; indexSplit < splitTriple.GetLength(0); indexSplit++)
            {
                for (int j = 0; j < splitTriple[indexSplit, ColumnNumber]; j++)
                {
                    reel[i] = indexSplit + splitIdTriple;
                    i++;
                }
            }

            ReelConfigurationInitialSetup(ref reel, ColumnNumber, i);
        }

        public void ShuffleList(ref int[] reel, int reelNumber)
        {
            CollectionShuffler.ShuffleArray(ref reel, randoms[reelNumber]);
            this.RemoveAdjacentScatter(ref reel, 0, reelNumber);
        }

    }
}
