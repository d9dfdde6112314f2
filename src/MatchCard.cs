/*
 * Runs a card-matching bonus round: the whole sequence of face values is drawn up front, and each
 * click reveals the next value on whichever card was clicked, until one face has shown four times.
 * EventManager handlers load the probability tables from text (LoadData) and activate the object
 * with the bet and multiplier (ActiveGame). StartBonusGame then draws the sequence with
 * PrizeCalculation and starts the OnUpdate click loop. The MatchCardAnimator in anim covers the
 * cards and reports the fourth match through delOnWin, which runs SetWin. DeactiveGame reports
 * FinalAmount to GameController and resets both objects for the next run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Extensions;
using UnityEngine;

public class MatchCard : MonoBehaviour
{
    public MatchCardAnimator anim;
    /// <summary>
    /// Prize value for each reveal in click order, not per card position; PrizeCalculation fills it
    /// and currentIndex reads it.
    /// </summary>
    public int[] cardPrize;

    /// <summary>
    /// Each entry pairs a probability with a prize; these four prizes become the four card faces,
    /// and PrizeCalculation picks one of them as the winner.
    /// </summary>
    private List<KeyValueObject> RoundOneList = new List<KeyValueObject>()
    {
        new KeyValueObject(0.25f,6),
        new KeyValueObject(0.25f,8),
        new KeyValueObject(0.25f,10),
        new KeyValueObject(0.25f,12)
    };

    /// <summary>
    /// Probability table for how many cards are revealed in total; the value drawn from it becomes
    /// the length of cardPrize.
    /// </summary>
    private List<KeyValueObject> RoundTwoList = new List<KeyValueObject>()
    {
        new KeyValueObject(0.1f,5),
        new KeyValueObject(0.1f,6),
        new KeyValueObject(0.1f,7),
        new KeyValueObject(0.1f,8),
        new KeyValueObject(0.33f,9),
        new KeyValueObject(0.3f,10),
        new KeyValueObject(0.19f,11),
        new KeyValueObject(0.18f,12),
        new KeyValueObject(0,13)
    };

    private int MiniGameMultiplier = 100;
    private float bet = 50;
    private float finalAmount;
    /// <summary>
    /// Next position in cardPrize; it advances once per accepted click and Reset sets it back to 0.
    /// </summary>
    private int currentIndex;
    private int prizeValue;

    public bool isTesting;
    public List<PrizeCount> prizeCount = new List<PrizeCount>();
    System.Random rand = new System.Random();
    /// <summary>
    /// Index of the entry CalculateProbability last picked, counted in its sorted list;
    /// PrizeCalculation uses it to leave the winning prize out of the filler pool.
    /// </summary>
    int reject = -1;

    public float FinalAmount
    {
        get
        {
            return finalAmount;
        }
        set
        {
            finalAmount = value;
            // Set Finalvalue in Label
            if (!isTesting)
                anim.dialogWinLabel.text = value + string.Empty;
        }
    }

    void Awake()
    {
        gameObject.SetActive(false);
        EventManager.LoadMiniGameEvent += new EventHandle(LoadData);
        EventManager.StartMiniGameEvent += ActiveGame;
        anim.delOnWin = new EventDelegate(SetWin);
    }

    void ShowEntryDialogBox()
    {
        if (!isTesting)
            anim.entryDialogBox.SetActive(true);
    }

    public void StartBonusGame()
    {
        cardPrize = PrizeCalculation(RoundOneList, RoundTwoList);
        anim.Initialize();
        StartCoroutine(OnUpdate());
        
        if (!isTesting)
            anim.entryDialogBox.SetActive(false);
    }

    void ShowExitDialogBox()
    {
        if (!isTesting)
            anim.exitDialogBox.SetActive(true);
    }

    IEnumerator OnUpdate()
    {
        while (true)
        {
            // Clicks are ignored while a reveal animates, and the isFinished check runs only when
            // a click arrives.
            if (!anim.inTransition && Input.GetMouseButtonDown(0) && UICamera.hoveredObject != null)
            {
                // If Matching Game is Finished
                if (anim.isFinished)
                    yield break;

                // The card is found by the GameObject under the pointer, so the clicked position
                // chooses which card is covered, while the click count chooses the value shown.
                int index = anim.cardsSprite.ToList().FindIndex(t => t.cachedGameObject == UICamera.hoveredObject);
                if (index != -1)
                {
                    // If index is in inacative that means the card is Already covered
                    if (!anim.inactiveIndex.Contains(index))
                    {
                        Audiomanager.Audio.PlaySfx(SFX.Bet_Click);
                        // Cover the Card and ShowWin Amount
                        anim.FadeCard(index,cardPrize[currentIndex] / 2 - 2, string.Format("{0:n0}",cardPrize[currentIndex++] * bet * MiniGameMultiplier));
                    }
                }
            }
            yield return null;
        }
    }

    public int getRandomNumber(int min,int max)
    {
        return rand.Next(min, max);
    }

    public int[] PrizeCalculation(List<KeyValueObject> cardProbability, List<KeyValueObject> matchingProbability)
    {
        prizeCount.Clear();
        reject = -1;
        // CalculateProbability sorts cardProbability in place and sets reject, so the indices
        // below refer to the sorted list; reject must be read here, before the second draw
        // overwrites it.
        prizeValue = CalculateProbability(cardProbability,rand);
        for (int i = 0; i < 4; i++)
        {
            if (i == reject)
                continue;
            else
            {
                prizeCount.Add(new PrizeCount(cardProbability[i].Bonus,0));
            }
        }
        
        int matchValue = CalculateProbability(matchingProbability,rand);
        // matchValue must be at least 4: with fewer, the loop below cannot find three distinct
        // indices below Length - 1 and never ends. A -1 from CalculateProbability would throw
        // here.
        int[] matchData = new int[matchValue];
        // The winning prize always takes the last slot, so the fourth match is always the final
        // reveal.
        matchData[matchValue - 1] = prizeValue;
        List<int> tempindex = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            int index;
            do
            {
                // Random.Next excludes its upper bound, so the three other copies land in
                // 0..Length-2 and never overwrite the last slot.
                index = getRandomNumber(0, matchData.Length - 1);
            } while(tempindex.Contains(index));
            tempindex.Add(index);
            matchData[index] = prizeValue;
        }

        int last = matchData.Length - 1;
        for (int i = 0; i < matchData.Length; i++)
        {
            if (tempindex.Contains(i) || i == last)
                continue;
            bool next;
            // No losing prize may appear more than three times, so none can complete a match; a
            // prize whose count passes 3 is dropped and another is drawn. Three losing prizes fill
            // at most 9 slots, so 13 cards is the longest sequence this can complete.
            do
            {
                next = false;
                int pos = getRandomNumber(0, prizeCount.Count);
                Debug.Log(pos + "," + prizeCount.Count);
                prizeCount[pos].count++;
                if (prizeCount[pos].count <= 3)
                {
                    matchData[i] = prizeCount[pos].prize;
                }
                else
                {
                    prizeCount.RemoveAt(pos);
                    if (prizeCount.Count > 0)
                        next = true;
                }
            } while (next);
        }

        return matchData;
    }

    public class PrizeCount
    {
        public int prize;
        public int count;

        public PrizeCount(int prize,int count)
        {
            this.prize = prize;
            this.count = count;
        }
    }
    
    public int CalculateProbability(List<KeyValueObject> list,System.Random rand)
    {
        // The caller's list is sorted in place, so its order stays changed after the call.
        list.Sort(new KeyComparer());
        float probabilitySum = 0;
        // The threshold runs from 0.01 to 1.00 in steps of 0.01. With four 0.25 entries, a
        // threshold of 0.60 passes the sums 0.25 and 0.50 and stops at 0.75, returning the third
        // entry; the method returns -1 if the probabilities sum to less than the threshold.
        float probabilityThreshold = rand.Next(1, 101) * 0.01f;
        for (int i = 0; i < list.Count; i++)
        {
            probabilitySum +=  list[i].Probability;
            if (probabilityThreshold <= probabilitySum)
            {
                reject = i;
                return list[i].Bonus;
            }
        }
        return -1;
    }
    
    void SetWin()
    {
        // Pays the drawn winning prize, which is also the face revealed four times.
        FinalAmount = prizeValue * bet * MiniGameMultiplier;
        Invoke("ShowExitDialogBox", 0.5f);
    }

    public void DeactiveGame()
    {
        // Reset clears only the reveal state, so FinalAmount still holds the win when it is
        // reported.
        Reset();
        GameController.ControllerInstance.MiniGameOver(FinalAmount,6);
        gameObject.SetActive(false);

        if(!isTesting)
            anim.exitDialogBox.SetActive(false);
    }

    void ActiveGame(object betObj,object multiplier)
    {
        gameObject.SetActive(true);
        // Unboxing needs exactly a boxed float here and a boxed int below; any other boxed type
        // throws InvalidCastException.
        bet = (float)betObj;
        FinalAmount = 0;
        MiniGameMultiplier = (int)multiplier;
        ShowEntryDialogBox();
    }

    void LoadData(object data)
    {
        Load_GameData((string)data);
        if (!isTesting)
            EventManager.MiniGameLoaded();
    }

    public void Load_GameData(string txtData)
    {
        RoundOneList = new List<KeyValueObject>();
        RoundTwoList = new List<KeyValueObject>();
        string[] data = txtData.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0,j=4;i < 4; i++,j++)
        {
            RoundOneList.Add(new KeyValueObject(float.Parse(data[i].Split('\t')[0], CultureInfo.InvariantCulture),int.Parse(data[j].Split('\t')[0])));
        }
        
        for (int i = 0,j = 9; i < 9; i++,j++)
        {
            RoundTwoList.Add(new KeyValueObject(float.Parse(data[i].Split('\t')[1], CultureInfo.InvariantCulture), int.Parse(data[j].Split('\t')[1])));
        }
    }

    private void OnDestroy()
    {
        // Removing a new delegate instance works because delegate equality compares the target and
        // the method.
        EventManager.LoadMiniGameEvent -= new EventHandle(LoadData);
        EventManager.StartMiniGameEvent -= ActiveGame;
    }

    public void Reset()
    {
        currentIndex = 0;
        anim.Reset();
    }
}
