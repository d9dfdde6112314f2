/*
 * Holds, for one payline, which columns took part in a win as one bit per column, plus a running
 * count of set bits.
 */
using System.Collections;


namespace Model.Machine
{
    public class MatchingData
    {
        public int paylineNumber;
        public BitArray matching;
        public int matchedSymbolCount;
        public MatchingData(int paylineIndex, int columnCount)
        {
            this.paylineNumber = paylineIndex;
            matching = new BitArray(columnCount, false);
        }
        public MatchingData(int paylineIndex, bool[] matchingArray)
        {
            this.paylineNumber = paylineIndex;
            matching = new BitArray(matchingArray);
            foreach (bool val in matchingArray)
            {
                if (val)
                {
                    matchedSymbolCount++;
                }
            }
        }
        /// <summary>
        /// The count rises on every true call and never falls, so each column should be set only
        /// once.
        /// </summary>
        public void SetMatchedSymbol(int i, bool val)
        {
            if (val)
            {
                matchedSymbolCount++;
            }
            matching.Set(i, val);
        }
    }
}
