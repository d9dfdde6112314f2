/*
 * Draws weighted random bonuses. Each method takes a whole-percent random value r (Next(1,101)/100
 * gives 0.01–1.00) and walks the entries in order, returning the first whose running sum, rounded
 * to two decimals, reaches r. The Pharaoh and Fairy variants draw without replacement across
 * calls: IndexList records picked positions, ProbabilityRange removes them from a copy and shrinks
 * r's range to the remaining total, and ClearList starts a new round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameLogic
{
    KeyValueObject KeyValueObj;
    double[] cumulativeProbabilities;
    double randomNo;

    BonusProbabilityPair BonusProbPairObj;
    List<KeyValueObject> BonusProb_PairObjlist;
    List<int> IndexList = new List<int>();
    int RandomRange = 101;
    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// Sorts the caller's list in place, ascending. Weights 0.2, 0.3 and 0.5 give sums 0.2, 0.5 and
    /// 1.0, so r=0.45 returns the second bonus. When the weights total less than r, -1 is returned.
    /// </summary>
    public int CalculateBonus(List<KeyValueObject> list, System.Random rnd)
    {
        //Sort based on the probability not on the bonus amount
        list.Sort(new KeyComparer());
        double cumulative = 0;
        double randomNo = rnd.Next(1, 101) / 100.0;
        //It will select a bonus with Highest probablity it it exists
        for (int i = 0; i < list.Count; i++)
        {
            cumulative += list[i].Probability;
            // Rounding removes float noise such as 0.2f widening to 0.2000000029, so a sum of
            // exactly 0.50 still matches r=0.50.
            cumulative = Math.Round(cumulative, 2);
            if (randomNo <= cumulative)
            {
                return list[i].Bonus;
            }
        }
        return -1;
    }

    /// <summary>
    /// The caller's list is copied and left unsorted. Remaining weights summing to 0.6 give
    /// RandomRange 61, so r spans 0.01–0.60; a range of 1 or less forces r to 0, and an empty copy
    /// returns -1.
    /// </summary>
    public int CalculatePharaohBonus(List<KeyValueObject> list, System.Random rnd)
    {
        BonusProb_PairObjlist = new List<KeyValueObject>(list);
        ProbabilityRange();

        double cumulative = 0;
        double randomNo = rnd.Next(1, RandomRange) / 100.0;
        if (RandomRange <= 1)
        {
            randomNo = 0;
        }
       
        //It will select a bonus with Highest probablity it it exists
        for (int i = 0; i < BonusProb_PairObjlist.Count; i++)
        {
            cumulative += BonusProb_PairObjlist[i].Probability;
            cumulative = Math.Round(cumulative, 2);
            if (randomNo <= cumulative)
            {
                int BonusNo = BonusProb_PairObjlist[i].Bonus;
                KeyValueObj = BonusProb_PairObjlist[i];
                // Records the picked object's position in the caller's list, found by reference,
                // for ProbabilityRange to remove on the next call.
                IndexList.Add(list.IndexOf(KeyValueObj));
                IndexList.Sort();
                return BonusNo;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same draw as the Pharaoh variant, but returns the bonus and its position in the caller's
    /// list, or null when nothing matches.
    /// </summary>
    public int[] CalculateFairyBonus(List<KeyValueObject> list, System.Random rnd)
    {
        BonusProb_PairObjlist = new List<KeyValueObject>(list);
        ProbabilityRange();
        double cumulative = 0;
        double randomNo = rnd.Next(1, RandomRange) * 0.01f;
        if (RandomRange <= 1)
        {
            randomNo = 0;
        }
        //It will select a bonus with Highest probablity it it exists
        for (int i = 0; i < BonusProb_PairObjlist.Count; i++)
        {
            cumulative += BonusProb_PairObjlist[i].Probability;
            cumulative = Math.Round(cumulative, 2);
            // r is built with a float factor, so 47*0.01f widens to about 0.4699999988; rounding
            // restores 0.47.
            randomNo = Math.Round(randomNo,2);
            if (randomNo <= cumulative)
            {
                int BonusNo = BonusProb_PairObjlist[i].Bonus;
                KeyValueObj = BonusProb_PairObjlist[i];
                IndexList.Add(list.IndexOf(KeyValueObj));
                IndexList.Sort();
                return new int[] { BonusNo, list.IndexOf(KeyValueObj) };
            }
        }
        return null;
    }
    /// <summary>
    /// Removes previously picked entries from the fresh copy, subtracting i because each earlier
    /// removal shifts later items left: IndexList [1,3] on five items removes 1, then 3-1=2. A
    /// repeat of the previous index removes the unshifted index. RandomRange becomes
    /// round(total×100)+1, so 0.25+0.35 gives 61.
    /// </summary>
    public void ProbabilityRange()
    {
        for (int i = 0; i < IndexList.Count; i++)
        {
            if (i > 0)
            {
                if (IndexList[i] == IndexList[i - 1])
                {
                    BonusProb_PairObjlist.RemoveAt(IndexList[i]);
                }
                else
                {
                    BonusProb_PairObjlist.RemoveAt(IndexList[i] - i);
                }
            }
            else
            {
                BonusProb_PairObjlist.RemoveAt(IndexList[i] - i);
            }
        }
        BonusProb_PairObjlist.Sort(new KeyComparer());
        double cumulative = 0;
        for (int i = 0; i < BonusProb_PairObjlist.Count; i++)
        {
            cumulative += BonusProb_PairObjlist[i].Probability;
        }
        cumulative = Math.Round(cumulative, 2);
        cumulative = (cumulative*100);
        RandomRange = (int)Math.Round(cumulative + 1);
       
    }
    /// <summary>
    /// Restores the full 1–100 range and forgets every pick before a new round.
    /// </summary>
    public void ClearList()
    {
        RandomRange = 101;
        IndexList.Clear();
    }

    /// <summary>
    /// Handles exactly five bonuses, using the first four cumulative sums as thresholds. With sums
    /// 0.1, 0.3, 0.6, 0.8, r=0.7 returns bonus[3], and anything above 0.8 returns bonus[4].
    /// </summary>
    public int CalculateBonus(float[] probabilities, int[] bonus, System.Random rnd)
    {
        CalculateCumulative(probabilities, rnd);

        if (cumulativeProbabilities[0] >= randomNo)
        {
            return bonus[0];
        }
        if (cumulativeProbabilities[0] < randomNo && cumulativeProbabilities[1] >= randomNo)
        {
            return bonus[1];
        }
        if (cumulativeProbabilities[1] < randomNo && cumulativeProbabilities[2] >= randomNo)
        {
            return bonus[2];
        }
        if (cumulativeProbabilities[2] < randomNo && cumulativeProbabilities[3] >= randomNo)
        {
            return bonus[3];
        }
        if (cumulativeProbabilities[3] < randomNo)
        {
            return bonus[4];
        }
        return -1;
    }
    /// <summary>
    /// Stores r and the rounded running sums in fields that CalculateBonus reads right after.
    /// </summary>
    private void CalculateCumulative(float[] probabilities, System.Random rnd)
    {
        double cumulative = 0;
        randomNo = rnd.Next(1, 101) / 100.0;
        Debug.Log("randomNoother" + randomNo);
        cumulativeProbabilities = new double[probabilities.Length];
        for (int i = 0; i < probabilities.Length; i++)
        {
            cumulative += probabilities[i];
            cumulative = Math.Round(cumulative, 2);
            cumulativeProbabilities[i] = cumulative;
        }
    }
}
