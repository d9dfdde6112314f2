/*
 * Runs a pick-a-tile bonus mini game. A total multiplier is drawn from a weighted table and split
 * into per-tile multipliers padded with zeros that mean Fail. Each click reveals the next entry of
 * that sequence, not a value tied to the tile that was clicked. LoadMiniGameEvent parses the table
 * text and draws a first sequence, and StartMiniGameEvent shows the game with a bet and a
 * multiplier. RomanBonusAnimator holds the UI, runs the tweens and calls back through its del
 * delegate when a reveal finishes, which adds to the running total. After three fails or once
 * every tile is picked, unpicked tiles show leftover pool values and the exit dialog appears.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq.Expressions;
using UnityEngine;

public class RomanBonus : MonoBehaviour
{
    public RomanBonusAnimator anim;
    public bool isTesting;
    int selectionIndex;
    int sequenceIndex;

    List<int> inactiveIndex = new List<int>();
    /// <summary>
    /// Keys are total multipliers and values their weights. The weights sum to 1.00 (0.80 over 6 to
    /// 9 plus 0.20 over the rest), which GetTotalMultiplier needs so that every draw can match a
    /// row. Load_GameData replaces these rows.
    /// </summary>
    Dictionary<int, float> mathModel = new Dictionary<int, float>()
    {
        {6,0.21f },{7,0.21f},{8,0.19f},{9,0.19f},{11,0.03f},
        {13,0.03f},{15,0.03f },{17,0.03f} ,{20,0.02f},{23,0.03f},
        {27,0.03f}
    };
    /// <summary>
    /// Replaced by ActiveGame. A prize is entry × bet × this, so entry 3 at bet 1 gives 3000.
    /// </summary>
    int MiniGameMultiplier = 1000;
    float bet = 1f;
    float finalAmount;
    public float FinalAmount
    {
        get
        {
            return finalAmount;
        }
        set
        {
            finalAmount = value;
            if (!isTesting)
                anim.dialogWinLabel.text = value + string.Empty;
        }
    }

    List<int> prizeList = new List<int>();
    IEnumerator scoreUpdateRoutine;
    Helpers.Array2DFloat probabilities = new Helpers.Array2DFloat();
    System.Random rand = new System.Random();
    public List<float> sequence = new List<float>();
    List<float> poolNumbers = new List<float>();
    Coroutine exitRoutine;


    /// <summary>
    /// Events are subscribed here rather than in OnEnable, so they stay hooked while the object is
    /// inactive and StartMiniGameEvent can switch it back on.
    /// </summary>
    void Awake()
    {
        if (!isTesting)
            this.gameObject.SetActive(false);

        EventManager.LoadMiniGameEvent += LoadData;
        EventManager.StartMiniGameEvent += ActiveGame;
    }

    public void OnEnable()
    {
        // Runs on every activation because the animator's Reset nulls the tile lists. The one-shot
        // delegate is what a finished reveal calls to add its prize.
        anim.Initialize();
        anim.del = new EventDelegate(SetWinAmount);
        anim.del.oneShot = true;
    }

    private void Update()
    {
        if (!anim.isFinished)
        {
            // Clicks count only until three fails, and a tile already picked is ignored. The
            // hovered object is matched against the tiles to get the index.
            if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject != null)
            {
                selectionIndex = anim.items.FindIndex(t => t.cachedGameObject == UICamera.hoveredObject);
                if (selectionIndex != -1 && !inactiveIndex.Contains(selectionIndex))
                {
                    anim.ShowItemSelected(selectionIndex, GetPrize());
                    inactiveIndex.Add(selectionIndex);
                }
            }
        }
    }

    string GetPrize()
    {
        // Consumes the next sequence entry whatever tile was clicked. A zero is a Fail; otherwise
        // entry 4 at bet 2 and multiplier 1000 gives 8000, queued in prizeList until the reveal
        // animation finishes and calls SetWinAmount.
        if (sequence[sequenceIndex] == 0)
        {
            sequenceIndex++;
            return "Fail";
        }
        int data = (int)(sequence[sequenceIndex++] * bet * MiniGameMultiplier);
        prizeList.Add(data);
        return data + string.Empty;
    }

    void SetWinAmount()
    {
        // Prizes are taken first-in first-out. Each count-up restarts from the current total, and
        // FinalAmount is raised only after the coroutine has read the old value. A Fail reveal
        // queues nothing, so only the end check runs.
        if (prizeList.Count > 0)
        {
            if (scoreUpdateRoutine != null) StopCoroutine(scoreUpdateRoutine);
            scoreUpdateRoutine = anim.IncrementScore(anim.winLabel, (int)FinalAmount, (int)(FinalAmount + prizeList[0]));
            StartCoroutine(scoreUpdateRoutine);
            FinalAmount += prizeList[0];
            prizeList.RemoveAt(0);
        }

        if (anim.NumberOfFails == 3 || inactiveIndex.Count == anim.items.Count)
        {
            StartCoroutine(WaitAndEndGame());
        }
    }

    IEnumerator WaitAndEndGame()
    {
        // Waits for the score count-up, which sets isTransition, to finish, then pauses half a
        // second.
        while (anim.isTransition) { yield return null; }
        yield return new WaitForSeconds(0.5f);
        Debug.Log("inactiveIndex" + inactiveIndex.Count);
        if (inactiveIndex.Count < anim.items.Count)
        {
            // The delegate is swapped so that the last scale tween in ShowAllScores opens the exit
            // dialog instead of adding a prize.
            anim.del = new EventDelegate(ShowExitDialogBox);
            anim.del.oneShot = true;
            // poolNumbers now holds the values 1 to 7 left unused by the sequence, shuffled and
            // scaled like real prizes.
            anim.ShowAllScores(inactiveIndex, poolNumbers.Select(t => (int)(t * bet * MiniGameMultiplier)).ToList());
            // Adding every index and removing duplicates makes the count equal the tile count, so
            // Update ignores further clicks even with fewer than three fails.
            inactiveIndex.AddRange(Enumerable.Range(0, anim.items.Count));
            inactiveIndex = inactiveIndex.Distinct().ToList();
        }
        else
        {
            ShowExitDialogBox();
        }
    }


    /// <summary>
    /// Clears the round and draws the next round's sequence.
    /// </summary>
    public void Reset()
    {
        // The animator drops its tile lists here, and OnEnable rebuilds them on the next
        // activation. FinalAmount goes through its setter, which also clears the dialog label.
        anim.Reset();
        inactiveIndex.Clear();
        prizeList.Clear();
        FinalAmount = 0;
        sequenceIndex = 0;
        GetSequence();
        scoreUpdateRoutine = null;
        exitRoutine = null;
    }



    public void LoadMathData()
    {
        // Column 0 holds the multiplier and column 1 its weight, in the dictionary's enumeration
        // order, which Keys and Values share.
        probabilities.value = new float[mathModel.Count, 2];
        for (int i = 0; i < mathModel.Count; i++)
        {
            probabilities[i, 0] = mathModel.Keys.ToArray()[i];
            probabilities[i, 1] = mathModel.Values.ToArray()[i];
        }
        GetSequence();
    }

    /// <summary>
    /// Draws a total multiplier. The draw runs 0.001..1.000 in steps of 0.001 and is matched
    /// against running sums of probabilities. With the default rows in declared order, 0.15 gives 6
    /// and 0.30 gives 7 (0.21 &lt; 0.30 &lt;= 0.42). Both sides are compared at three decimals, so float sums
    /// such as 0.9999998 still take a draw of 1.000. Returns 0 if no running sum reaches the draw.
    /// </summary>
    float GetTotalMultiplier()
    {
        float selectedRandomNumber = rand.Next(1, 1001) * 0.001f;
        float value = 0;
        float breakPoint = 0;
        for (int i = 0; i < probabilities.MaxRows; i++)
        {
            breakPoint = breakPoint + probabilities[i, 1];
            if (Math.Round(selectedRandomNumber, 3) <= Math.Round(breakPoint, 3))
            {
                value = probabilities[i, 0];
                break;
            }
        }
        return value;
    }

    void GetSequence()
    {
        // The pool is 1,1,2,2,…,7,7, so index k holds k/2+1.
        sequence.Clear();
        poolNumbers.Clear();
        for (int i = 1; i <= 7; i++)
        {
            poolNumbers.Add(i);
            poolNumbers.Add(i);
        }

        float totalValue = GetTotalMultiplier();

        // quadEvaluation works out to sqrt(1+4T)−1, which is even when T = m(m+1). For T = 6 it is
        // (−2+10)/2 = 4, so the loop adds 1,1,2,2, which sums to 6. T = 20 gives 8 and
        // 1,1,2,2,3,3,4,4. A total of 0, from an unmatched draw, also lands here with an empty
        // sequence, so every tile is a Fail.
        float quadEvaluation = -2f + Mathf.Sqrt((4 + 16 * totalValue));

        quadEvaluation = quadEvaluation / 2;

        if (quadEvaluation % 2 == 0)
        {
            for (float i = 2; i <= quadEvaluation; i += 2)
            {
                sequence.Add(i / 2);
                sequence.Add(i / 2);
            }
            RandomizeSequence();
        }else{

        float currentEvaluation = 0f;

        // Greedy split: walk indices 6 down to 0 and pair each with a partner from the upper half,
        // adding a value while it fits under T and stopping on an exact hit. For T = 7: take 4,
        // skip the partner 4, then 3 makes 7 and the loop stops. For T = 27 the pick is
        // 4,7,3,7,3,2,1.
        if (totalValue <= 35)
        {
            for (int i = 6; i >= 0; i--)
            {
                float value = totalValue - poolNumbers[i] - currentEvaluation;
                if (value > 0)
                {
                    sequence.Add(poolNumbers[i]);
                    currentEvaluation += poolNumbers[i];
                }
                else if (value == 0)
                {
                    sequence.Add(poolNumbers[i]);
                    currentEvaluation += poolNumbers[i];
                    break;
                }

                if (totalValue <= 25)
                {
                    float value2 = totalValue - poolNumbers[(poolNumbers.Count - 1) - i] - currentEvaluation;
                    if (value2 > 0)
                    {
                        sequence.Add(poolNumbers[(poolNumbers.Count - 1) - i]);
                        currentEvaluation += poolNumbers[(poolNumbers.Count - 1) - i];
                    }
                    else if (value2 == 0)
                    {
                        sequence.Add(poolNumbers[(poolNumbers.Count - 1) - i]);
                        currentEvaluation += poolNumbers[(poolNumbers.Count - 1) - i];
                        break;
                    }
                }
                else
                {
                    float value2 = totalValue - poolNumbers[i + 7] - currentEvaluation;
                    if (value2 > 0)
                    {
                        sequence.Add(poolNumbers[i + 7]);
                        currentEvaluation += poolNumbers[i + 7];
                    }
                    else if (value2 == 0)
                    {
                        sequence.Add(poolNumbers[i + 7]);
                        currentEvaluation += poolNumbers[i + 7];
                        break;
                    }
                }
            }
        }

        else
        {

            // Only a total above 35 reaches this branch. It walks the whole pool from 7 down,
            // taking each value that still fits.
            for (int i = (poolNumbers.Count - 1); i >= 0; i--)
            {
                float value = totalValue - poolNumbers[i] - currentEvaluation;
                if (value > 0)
                {
                    sequence.Add(poolNumbers[i]);
                    currentEvaluation += poolNumbers[i];
                }
                else if (value == 0)
                {
                    sequence.Add(poolNumbers[i]);
                    currentEvaluation += poolNumbers[i];
                    break;
                }
            }
        }
        RandomizeSequence();
        
        }
    }

    void RandomizeSequence()
    {
      
        // List.Remove takes one matching copy per used value, so the pool keeps only numbers not
        // in the sequence.
        for (int i = 0; i < sequence.Count; i++)
        {
            poolNumbers.Remove(sequence[i]);
        }
        // These three zeros are the Fail tiles. Three fails end the round, so there is always a
        // zero available for the final swap below.
        sequence.Insert(0, 0);
        sequence.Insert(0, 0);
        sequence.Insert(0, 0);

        System.Random _random = new System.Random((int)System.DateTime.Now.Ticks & 0x0F00F00F);
        System.Random _random1 = new System.Random((int)System.DateTime.Now.Ticks + _random.Next());

        // Fisher–Yates shuffle over the sequence with the clock-seeded generator.
        for (int i = sequence.Count; i > 0; i--)
        {
            int j = _random1.Next(0, i);
            float temp = sequence[j];
            sequence[j] = sequence[i - 1];
            sequence[i - 1] = temp;
        }

        int seqCount = sequence.Count;

        // Pads with zeros up to 15 entries, inserting before the last element so it stays in
        // place. For example, 4,3 plus three zeros is 5 entries, and ten more zeros are added.
        for (int i = seqCount; i < 15; i++)
        {
            sequence.Insert(sequence.Count - 1, 0);
        }

        // Swaps a non-zero last entry with the first zero, so the fifteenth pick is always a Fail.
        if (sequence[sequence.Count - 1] != 0)
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                if (sequence[i] == 0)
                {
                    float temp = sequence[sequence.Count - 1];
                    sequence[sequence.Count - 1] = 0;
                    sequence[i] = temp;
                    break;
                }
            }
        }

        // Shuffles the leftover pool so ShowAllScores shows it in random order.
        for (int i = poolNumbers.Count; i > 0; i--)
        {
            int j = _random1.Next(0, i);
            float temp = poolNumbers[j];
            poolNumbers[j] = poolNumbers[i - 1];
            poolNumbers[i - 1] = temp;
        }
    }


    void ShowEntryDialogBox()
    {
        if (!isTesting)
            anim.entryDialogBox.SetActive(true);
    }

    public void StartBonusGame()
    {
        if (!isTesting)
            anim.entryDialogBox.SetActive(false);
    }

    void ShowExitDialogBox()
    {
        // Restarting the coroutine means repeated calls show the dialog once, two seconds after
        // the last call.
        if (exitRoutine != null)
            StopCoroutine(exitRoutine);
        exitRoutine = StartCoroutine(WaitAndShowExit());
    }

    IEnumerator WaitAndShowExit()
    {
        yield return new WaitForSeconds(2);
        if (!isTesting)
            anim.exitDialogBox.SetActive(true);
    }

    public void DeactiveGame()
    {
        // The win is reported before Reset zeroes FinalAmount. Reset then draws the next sequence
        // while the object is hidden.
        GameController.ControllerInstance.MiniGameOver(FinalAmount, 6f);
        this.gameObject.SetActive(false);
        Reset();
        if (!isTesting)
            anim.exitDialogBox.SetActive(false);
    }

    void ActiveGame(object betObj, object multiplier)
    {
        // Activating triggers OnEnable, which rebuilds the tile lists. The unboxing casts throw if
        // the event passes anything other than a boxed float and a boxed int.
        this.gameObject.SetActive(true);
        bet = (float)betObj;
        FinalAmount = 0;
        MiniGameMultiplier = (int)multiplier;
        ShowEntryDialogBox();
    }

    void LoadData(object data)
    {
        // A table text that fails to parse throws here, before MiniGameLoaded is raised.
        Load_GameData((string)data);
        if (!isTesting)
            EventManager.MiniGameLoaded();
    }

    /// <summary>
    /// Each non-empty line is probability&lt;TAB&gt;multiplier, with a dot decimal whatever the
    /// device's culture. A repeated multiplier makes Dictionary.Add throw, and an unparsable field
    /// makes Parse throw.
    /// </summary>
    public void Load_GameData(string txtData)
    {
        mathModel.Clear();
        string[] lines = txtData.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            // Splitting on newline alone leaves a carriage return on CRLF text; it follows the
            // multiplier, and int.Parse accepts it as trailing white space.
            mathModel.Add(int.Parse(lines[i].Split(new char[] { '\t' })[1]), float.Parse(lines[i].Split(new char[] { '\t' })[0], CultureInfo.InvariantCulture));
        }
        LoadMathData();
    }

    void OnDestroy()
    {
        // Unhooks the static events so a destroyed object's handlers are no longer called.
        EventManager.LoadMiniGameEvent -= LoadData;
        EventManager.StartMiniGameEvent -= ActiveGame;
    }
}


[Serializable]
public class RomanBonusAnimator
{
    public GameObject entryDialogBox;
    public GameObject exitDialogBox;
    public UILabel dialogWinLabel;
    public UILabel failLabel;
    public UILabel winLabel;
    public List<UI2DSprite> items;
    public float shineTime = 1.5f;
    public float fadeTime = 0.5f;
    public Color winColor;
    public Color numColor;
    public Color failColor;
    public Color fadeColor;
    public EventDelegate del;
    public AnimationCurve shineCurve;
    public bool isFinished;
    public bool isTransition;

    public List<UILabel> itemLabels;
    public List<UI2DSprite> itemScores;
    List<UI2DSprite> itemShines;

    private TweenColor tweenColor;
    private TweenAlpha tweenAlpha;
    private TweenScale tweenScale;
    private int numberOfFails;
    /// <summary>
    /// The setter updates the fail label, and reaching three sets isFinished, which stops clicks in
    /// Update. Only Reset clears isFinished again.
    /// </summary>
    public int NumberOfFails
    {
        get
        {
            return numberOfFails;
        }
        set
        {
            numberOfFails = value;
            failLabel.text = value + string.Empty;
            if (value >= 3)
                isFinished = true;
        }
    }

    /// <summary>
    /// Looks up each tile's Shine, Score and Score/Label children and adds them in tile order, so
    /// index i in each list refers to tile i.
    /// </summary>
    public void Initialize()
    {
        itemLabels = new List<UILabel>();
        itemShines = new List<UI2DSprite>();
        itemScores = new List<UI2DSprite>();
        foreach (var item in items)
        {
            var itemLabel = item.cachedTransform.Find("Score").Find("Label").GetComponent<UILabel>();
            var itemShine = item.cachedTransform.Find("Shine").GetComponent<UI2DSprite>();
            var itemScore = item.cachedTransform.Find("Score").GetComponent<UI2DSprite>();
            if (itemLabel != null && itemShine != null && itemScore != null)
            {
                itemLabels.Add(itemLabel);
                itemShines.Add(itemShine);
                itemScores.Add(itemScore);
            }
        }
    }

    public void ShowItemSelected(int index, string text)
    {
        // The shine fades in over shineTime. When it finishes, the one-shot callback reveals the
        // score and plays the fail or success sound.
        itemShines[index].cachedGameObject.SetActive(true);
        itemLabels[index].text = text;
        itemLabels[index].effectStyle = UILabel.Effect.Shadow;
        if (text == "Fail")
        {
            NumberOfFails++;
            itemLabels[index].color = failColor;
            itemLabels[index].applyGradient = false;
        }
        else
        {
            itemLabels[index].applyGradient = true;
            itemLabels[index].color = winColor;

        }


        tweenAlpha = TweenAlpha.Begin(itemShines[index].cachedGameObject, shineTime, 1f);
        tweenAlpha.from = 0f;
        tweenAlpha.animationCurve = shineCurve;

        EventDelegate del = new EventDelegate(() =>
        {
            ShowScore(index);
            if(text=="Fail")
            {
                Audiomanager.Audio.PlaySfx(SFX.WrongBonus_Corrected);
            }
            else
            {
                  Audiomanager.Audio.PlaySfx(SFX.Bet_Click);
            }
        });
        del.oneShot = true;
        EventDelegate.Add(tweenAlpha.onFinished, del);
    }

    /// <summary>
    /// Fades the tile to fadeColor and scales its score up from zero. Here del is the field set by
    /// RomanBonus, not the local delegate in ShowItemSelected, so the prize is added when the scale
    /// tween ends.
    /// </summary>
    void ShowScore(int index)
    {
        itemShines[index].cachedGameObject.SetActive(false);
        tweenColor = TweenColor.Begin(items[index].cachedGameObject, fadeTime, fadeColor);
        tweenColor.from = Color.white;
        itemScores[index].cachedGameObject.SetActive(true);
        tweenScale = TweenScale.Begin(itemScores[index].cachedGameObject, fadeTime, Vector3.one);
        tweenScale.from = Vector3.zero;
        itemScores[index].cachedTransform.localScale = Vector3.zero;
        EventDelegate.Add(tweenScale.onFinished, del);
    }

    /// <summary>
    /// Each unpicked tile gets a random value from data. Removing that value keeps it from being
    /// shown twice. Only the last tween started gets del, so the callback fires once, and not at
    /// all if no tile was unpicked.
    /// </summary>
    public void ShowAllScores(List<int> inactiveIndex, List<int> data)
    {
        tweenScale = null;
        for (int i = 0; i < itemScores.Count; i++)
        {
            if (!inactiveIndex.Contains(i))
            {
                itemScores[i].cachedGameObject.SetActive(true);
                if (data.Count > 0)
                {
                    int value = data[UnityEngine.Random.Range(0, data.Count)];
                    itemLabels[i].text = value + string.Empty;
                    itemLabels[i].color = numColor;
                    itemLabels[i].effectStyle = UILabel.Effect.None;
                    itemLabels[i].applyGradient = false;
                    data.Remove(value);
                }
                tweenScale = TweenScale.Begin(itemScores[i].cachedGameObject, fadeTime, Vector3.one);
                tweenScale.from = Vector3.zero;
                itemScores[i].cachedTransform.localScale = Vector3.zero;
            }
        }
        if (tweenScale != null)
            EventDelegate.Add(tweenScale.onFinished, del);
    }

    /// <summary>
    /// Nulls the shine, score and label lists, so Initialize must run before the next reveal.
    /// NumberOfFails is set through its setter to refresh the label.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < items.Count; i++)
        {
            itemShines[i].cachedGameObject.SetActive(false);
            itemScores[i].cachedGameObject.SetActive(false);
            items[i].color = Color.white;
        }
        winLabel.text = "0";
        NumberOfFails = 0;
        itemShines = null;
        itemScores = null;
        itemLabels = null;
        isFinished = false;
        isTransition = false;
    }

    /// <summary>
    /// Steps by 100, 10 or 1 depending on the remaining gap. From 0 to 3250 that is 32 steps of 100
    /// and then 5 of 10. The wait is a tiny fraction of a second, so each step lasts about one
    /// frame. With equal values the division gives infinity, but the loop never runs. isTransition
    /// stays true until the final value is written, and WaitAndEndGame polls it.
    /// </summary>
    public IEnumerator IncrementScore(UILabel label, int minValue, int maxValue)
    {
        isTransition = true;
        int valueToAdd = 1;
        float waitTime = (1f / ((maxValue - minValue) * 30000f));
        while (minValue < maxValue)
        {
            int diff = maxValue - minValue;
            if (diff > 100)
            {
                valueToAdd = 100;
            }
            else if (diff > 10)
            {
                valueToAdd = 10;
            }
            else if (diff >= 0)
            {
                valueToAdd = 1;
            }
            else
            {
                valueToAdd = 1000;
            }
            minValue += valueToAdd;
            label.text = minValue + string.Empty;
            yield return new WaitForSeconds(waitTime);
        }
        label.text = maxValue + string.Empty;
        isTransition = false;
    }
}
