/*
 * Pairs a bonus with its probability, and KeyComparer orders pairs by ascending probability (equal
 * values compare as 0) so MiniGameLogic builds cumulative ranges from the smallest weight up.
 */
using System.Collections.Generic;

using UnityEngine;

public class KeyComparer : IComparer<KeyValueObject>
{
    public KeyComparer()
    {
    }
    public int Compare(KeyValueObject x, KeyValueObject y)
    {
        if (x.Probability < y.Probability)
        {
            return -1;
        }
        if (x.Probability > y.Probability)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

public class KeyValueObject
{
    public float Probability;
    public int Bonus;

    public KeyValueObject(float probabilityValue, int bonusValue)
    {
        Probability = probabilityValue;
        Bonus = bonusValue;
    }
}
