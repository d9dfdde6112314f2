/*
 * Runs a bonus round in which each tap picks a starting column and a ball hops down a grid of dots
 * into one of the barrels. EventManager subscriptions deliver the payout table (LoadData) and the
 * bet and multiplier (ActiveGame). For each tap, PlayBall draws a weighted prize, maps it to a
 * target barrel, builds a random zig-zag path ending there, and chains TweenHop moves through
 * MoveBall. After the last hop, SetWin adds the payout and the animator highlights the barrel. Its
 * callback then calls Reset, which waits for another tap while balls remain or shows the exit
 * dialog.
 */
using Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class BallCatching : MonoBehaviour
{
    #region[Public]
    public BallCatchingAnimator anim;
    /// <summary>
    /// Set to the most recently awakened instance; StartMyRoutine runs coroutines on it, so
    /// BallCatchingAnimator, which is not a MonoBehaviour, can wait on timers.
    /// </summary>
    private static BallCatching inst;
    public float ballCurvature, finalBallCurvature, perMoveDuration, ballRadius;
    /// <summary>
    /// startDotIndex is overwritten by every tap in OnUpdate, and GetBarrelToPot also reads it to
    /// pick the barrel nearest the chosen column.
    /// </summary>
    public int numberOfBalls, numberOfRows, numberOfCols, startDotIndex;

    /// <summary>
    /// The remaining ball count lives only in the label text and is read back with int.Parse, so
    /// the label must always hold an integer; PlayBall decrements through this property.
    /// </summary>
    public int NumberOfBalls
    {
        get
        {
            return int.Parse(anim.ballsLabel.text);
        }
        set
        {
            anim.ballsLabel.text = value + string.Empty;
        }
    }
    /// <summary>
    /// SetWin adds to this with +=, so each set refreshes the win label and, outside testing, the
    /// dialog label with the running total.
    /// </summary>
    public float FinalAmount
    {
        get
        {
            return finalAmount;
        }
        set
        {
            finalAmount = value;
            anim.WinLabel.text = value + string.Empty;
            if (!isTesting)
            {
                anim.dialogWinLabel.text = value + string.Empty;
            }
        }
    }
    #endregion
    #region[Private]
    /// <summary>
    /// Maps a prize multiplier (key) to its probability weight. These defaults hold until
    /// Load_GameData replaces them. The keys are ranked by value elsewhere, and
    /// SetWinAmountOnLabels reads the third-ranked key, so at least three distinct keys are needed.
    /// </summary>
    private Dictionary<int, float> mathModel = new Dictionary<int, float>()
    {
        { 7,0.20f},
        { 4,0.49f},
        { 1,0.31f},
    };
    /// <summary>
    /// One hop target per row, plus the barrel position at index numberOfRows.
    /// </summary>
    private Vector3[] path;
    private Vector3 startPos;
    /// <summary>
    /// Row-by-column grid in which 1 marks the dot the ball visits in that row.
    /// </summary>
    private int[,] dotArray;
    /// <summary>
    /// curPosIndex is the next path entry MoveBall hops to; barrelToPot is the target barrel index.
    /// </summary>
    private int curPosIndex, barrelToPot, MiniGameMultiplier;
    private float bet, finalAmount;
    private string[] pathIndex;
    private int prize;
    private Coroutine updateRoutine;
    #endregion
    public bool isTesting = false;
    /// <summary>
    /// The object starts hidden and is only shown by ActiveGame. OnDestroy removes these handlers
    /// with new delegates for the same methods, which delegate equality matches.
    /// </summary>
    private void Awake()
    {
        inst = this;
        gameObject.SetActive(false);
        EventManager.LoadMiniGameEvent += new EventHandle(LoadData);
        EventManager.StartMiniGameEvent += new EventHandle_2(ActiveGame);
    }

    private void Start()
    {
        // Remembers the ball's starting height; each throw moves the ball to the chosen column's x
        // but restores this y.
        startPos = anim.ball.transform.localPosition;
        anim.ball.transform.localPosition = new Vector3(anim.dots[startDotIndex].localPosition.x, startPos.y, 0);
        // The animator runs del when a highlight ends, so every finished throw comes back to Reset
        // here.
        anim.del = new EventDelegate(Reset);
    }

    private void ShowEntryDialogBox()
    {
        NumberOfBalls = numberOfBalls;
        anim.ShowTapLabel();
        if(!isTesting)
            anim.entryDialogBox.SetActive(true);
    }

    /// <summary>
    /// Stops any running OnUpdate first, so only one coroutine waits for a tap at a time.
    /// </summary>
    public void StartBonusGame()
    {
        if (!isTesting)
            anim.entryDialogBox.SetActive(false);
        if (updateRoutine != null)
        {
            StopCoroutine(updateRoutine);
        }
        updateRoutine = StartCoroutine(OnUpdate());
    }

    void ShowExitDialogBox()
    {
        if (!isTesting)
            anim.exitDialogBox.SetActive(true);
    }

    /// <summary>
    /// Polls once per frame until the first mouse or touch press, handles that single press and
    /// then ends; the next throw needs a new coroutine, which Reset starts.
    /// </summary>
    IEnumerator OnUpdate()
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (anim.tapLabel.activeSelf)
                {
                    anim.HideTapLabel();
                   
                }
                Audiomanager.Audio.PlaySfx(SFX.Bet_Click);
                // Only the first numberOfCols entries of anim.dots are compared, so they serve as
                // the selectable columns. The closest one to the tap becomes startDotIndex: a tap
                // nearest dots[2] gives 2.
                Dictionary<int, float> distances = new Dictionary<int, float>();
                Vector3 mousePos = anim.cam.ScreenToWorldPoint(Input.mousePosition);
                for (int i = 0; i < numberOfCols; i++)
                {
                    distances.Add(i, Vector3.Distance(anim.dots[i].position, mousePos));
                }
                startDotIndex = distances.OrderBy(t => t.Value).Select(t => t.Key).First();
                PlayBall();
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each key is added (int)(weight*100) times and one entry is drawn uniformly. With the
    /// defaults, 7 fills 20 slots, 4 fills 49 and 1 fills 31. The prize is stored in a field for
    /// SetWin, and the return value is the barrel that matches it.
    /// </summary>
    int GetBarrelToPot()
    {
        List<int> chances = new List<int>();
        foreach (var item in mathModel)
        {
            for (int i = 0; i < (int)(item.Value * 100); i++)
            {
                chances.Add(item.Key);
            }
        }
        prize = chances[UnityEngine.Random.Range(0, chances.Count)];
        chances.Clear();
        // Candidate barrels for the lowest prize are every index except both ends and the middle.
        // With 5 barrels, [0,1,2,3,4] loses 4, then 0, then the entry at (int)(3*0.5)=1, leaving
        // [1,3].
        chances.AddRange(Enumerable.Range(0, anim.barrels.Length));
        chances.RemoveAt(anim.barrels.Length - 1);
        chances.RemoveAt(0);
        chances.RemoveAt((int)(chances.Count * 0.5f));
        // The highest key goes to the middle barrel ((int)(5*0.5)=2). The second goes to the
        // nearer end: startDotIndex 1 gives 1<4, so barrel 0; startDotIndex 3 gives 3<2 false, so
        // barrel 4. The lowest goes to the closest candidate, and ties keep list order, so start 2
        // picks barrel 1.
        if (prize == mathModel.Keys.Max())
        {
            return (int)(anim.barrels.Length * 0.5f);
        }
        else if (prize == mathModel.Keys.OrderByDescending(t => t).Skip(1).FirstOrDefault())
        {
            return startDotIndex < anim.barrels.Length - startDotIndex ? 0 : anim.barrels.Length - 1;
        }
        return chances.OrderBy(t => Mathf.Abs(t - startDotIndex)).First();
    }

    /// <summary>
    /// Resets curPosIndex so MoveBall starts at path[0]. Each row's dot is the first whose name
    /// contains that row's pathIndex key. Hop targets sit one ballRadius above the dot. The final
    /// target is one radius below the barrel in shine mode and three radii below otherwise.
    /// </summary>
    public void SetPath()
    {
        curPosIndex = 0;
        Transform[] dotTransforms = new Transform[numberOfRows];
        path = new Vector3[numberOfRows + 1];
        for (int i = 0; i < numberOfRows; i++)
        {
            dotTransforms[i] = anim.dots.Where(t => t.name.Contains(pathIndex[i])).First();
            path[i] = dotTransforms[i].localPosition + Vector3.up * ballRadius;
        }
        if (anim.isShine)
            path[numberOfRows] = anim.barrels[barrelToPot].localPosition - Vector3.up * ballRadius;
        else
            path[numberOfRows] = anim.barrels[barrelToPot].localPosition - 3.0f * Vector3.up * ballRadius;
    }

    /// <summary>
    /// Each call starts one hop to path[curPosIndex] and registers itself as a one-shot finish
    /// callback, so hops run strictly in order. With 4 rows, calls one to five hop to indices 0–4,
    /// and the sixth sees 5 &gt; 4 and pays out.
    /// </summary>
    public void MoveBall()
    {
        if (curPosIndex > numberOfRows)
        {
            SetWin();
            return;
        }
        // Only the final hop into the barrel uses finalBallCurvature.
        float curv = curPosIndex == numberOfRows ? finalBallCurvature : ballCurvature;
        TweenHop hTween = TweenHop.Begin(anim.ball, perMoveDuration, path[curPosIndex++]);
        hTween.curvature = curv;
        EventDelegate callMove = new EventDelegate(MoveBall);
        callMove.oneShot = true;
        EventDelegate.Add(hTween.onFinished, callMove);
    }

    /// <summary>
    /// Random walk down the rows. Row 0 is the tapped column, and every later row moves exactly one
    /// column left or right. Columns from which the target barrel can no longer be reached in the
    /// remaining rows are rejected. Candidates are drawn without replacement; if all are rejected,
    /// indexing the empty list throws, the exception is logged here, and later rows stay unmarked.
    /// </summary>
    void CalculatePath()
    {
        dotArray = new int[numberOfRows, numberOfCols];
        dotArray[0, startDotIndex] = 1;
        int distance = 0, nextCol = 0;
        int lastIndex = startDotIndex;
        try
        {
            for (int i = 1; i < numberOfRows; i++)
            {
                List<int> cols = Enumerable.Range(0, numberOfCols).ToList();
                do
                {
                    nextCol = cols[UnityEngine.Random.Range(0, cols.Count)];
                    distance = Mathf.Abs(nextCol - lastIndex);
                    cols.Remove(nextCol);
                }
                // With 4 rows and barrel 2 at i=3, one row remains: column 3 passes (3-2 ≤ 1), but
                // column 1 is rejected (|1-2| ≥ 1), along with any column not adjacent to the
                // previous one.
                while (distance != 1
                    || (nextCol >= barrelToPot && nextCol - barrelToPot > numberOfRows - i)
                    || (nextCol < barrelToPot && Mathf.Abs(nextCol - barrelToPot) >= numberOfRows - i));
                dotArray[i, nextCol] = 1;
                lastIndex = nextCol;
            }
        }
        catch
        {
            Debug.LogError("Impossible Path");
        }
    }

    /// <summary>
    /// Payout is bet × multiplier × prize key: bet 10, multiplier 2 and prize 4 add 80.
    /// </summary>
    void SetWin()
    {
        FinalAmount += bet * MiniGameMultiplier * prize;
        anim.ShowRay(barrelToPot);
    }

    public void DeactiveGame()
    {
        GameController.ControllerInstance.MiniGameOver(FinalAmount, 6f);
        gameObject.SetActive(false);
        if (!isTesting)
            anim.exitDialogBox.SetActive(false);
    }
    
    void SetWinAmountOnLabels()
    {
        // The plank labels follow the prize-to-barrel mapping in GetBarrelToPot: the highest prize
        // in the middle, the second at the ends and the lowest between, as 4-1-7-1-4.
        int[] ranked = mathModel.Keys.OrderByDescending(t => t).ToArray();
        // Each amount is key × bet × multiplier, formatted with group separators and no decimals
        // in the current culture.
        anim.plankLabels[0].text = string.Format("{0:n0}", ranked[1] * bet * MiniGameMultiplier);
        anim.plankLabels[1].text = string.Format("{0:n0}", ranked[2] * bet * MiniGameMultiplier);
        anim.plankLabels[2].text = string.Format("{0:n0}", ranked[0] * bet * MiniGameMultiplier);
        anim.plankLabels[3].text = string.Format("{0:n0}", ranked[2] * bet * MiniGameMultiplier);
        anim.plankLabels[4].text = string.Format("{0:n0}", ranked[1] * bet * MiniGameMultiplier);

    }

    /// <summary>
    /// betObj must be a boxed float and multiplier a boxed int, or the casts throw. The plank
    /// labels are filled last because they need both values.
    /// </summary>
    void ActiveGame(object betObj,object multiplier)
    {
        gameObject.SetActive(true);
        bet = (float)betObj;
        ShowEntryDialogBox();
        FinalAmount = 0;
        MiniGameMultiplier = (int)multiplier;
        SetWinAmountOnLabels();

    }

    void LoadData(object data)
    {
        // The event payload must be a string; it is parsed as the tab-separated math table.
        Load_GameData((string)data);
        if (!isTesting)
        {
            EventManager.MiniGameLoaded();
        }
    }

    /// <summary>
    /// Needs at least two non-empty lines with three tab-separated fields each. Line one holds
    /// weights parsed with the invariant culture, so '.' is the decimal mark; line two holds the
    /// prize keys, and field n of each line forms one pair. "0.2\t0.49\t0.31\n7\t4\t1" reproduces
    /// the defaults. The table is cleared before parsing, and a repeated key makes Dictionary.Add
    /// throw.
    /// </summary>
    public void Load_GameData(string txtData)
    {
        mathModel.Clear();
        string[] str = txtData.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        mathModel.Add(int.Parse(str[1].Split('\t')[0]), float.Parse(str[0].Split('\t')[0], CultureInfo.InvariantCulture));
        mathModel.Add(int.Parse(str[1].Split('\t')[1]), float.Parse(str[0].Split('\t')[1], CultureInfo.InvariantCulture));
        mathModel.Add(int.Parse(str[1].Split('\t')[2]), float.Parse(str[0].Split('\t')[2], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Reached through anim.del after each highlight: it listens for another tap while balls
    /// remain, and otherwise shows the exit dialog outside testing.
    /// </summary>
    public void Reset()
    {
        if (NumberOfBalls > 0)
        {
            if (updateRoutine != null)
            {
                StopCoroutine(updateRoutine);
            }
            updateRoutine = StartCoroutine(OnUpdate());
        }
        else if(!isTesting)
        {
            ShowExitDialogBox();
        }
    }

    /// <summary>
    /// Order matters: the barrel is chosen before CalculatePath steers toward it. The marked grid
    /// is then turned into row-then-column name keys (row 2, column 3 gives "23") for SetPath, and
    /// MoveBall starts the hop chain.
    /// </summary>
    public void PlayBall()
    {
        NumberOfBalls--;
        anim.ball.transform.localPosition = new Vector3(anim.dots[startDotIndex].localPosition.x, startPos.y, 0);
        barrelToPot = GetBarrelToPot();
        CalculatePath();
        pathIndex = new string[numberOfRows];
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfCols; j++)
            {
                if (dotArray[i, j] == 1)
                {
                    pathIndex[i] = i + string.Empty + j;
                }
            }
        }
        SetPath();
        MoveBall();
    }
    /// <summary>
    /// Runs on the instance stored in Awake, letting the animator start timed routines.
    /// </summary>
    public static void StartMyRoutine(IEnumerator routine)
    {
        inst.StartCoroutine(routine);
    }

    [ContextMenu("Set Default")]
    public void SetDefault()
    {
        numberOfBalls = 3;
        ballRadius = 70f;
        numberOfRows = 4;
        finalBallCurvature = 0.52f;
        ballCurvature = 0.5f;
        numberOfCols = 6;
        perMoveDuration = 0.7f;
    }

    /// <summary>
    /// Editor shortcut that shows the entry dialog and starts listening for taps directly; bet,
    /// multiplier and payout table keep whatever values they already have.
    /// </summary>
    [ContextMenu("Execute")]
    public void Test()
    {
        ShowEntryDialogBox();
        StartBonusGame();
    }

    private void OnDestroy()
    {
        EventManager.LoadMiniGameEvent -= new EventHandle(LoadData);
        EventManager.StartMiniGameEvent -= new EventHandle_2(ActiveGame);
    }
}

/// <summary>
/// Scene references and highlight tweens for BallCatching. ShowRay marks the winning barrel, and
/// its Reset runs del to hand control back.
/// </summary>
[Serializable]
public class BallCatchingAnimator
{
    public Camera cam;
    public GameObject entryDialogBox;
    public GameObject exitDialogBox;
    public UILabel dialogWinLabel;
    public GameObject obstacles;
    public GameObject tapLabel;
    public Transform[] dots;
    public Transform[] barrels;
    public UILabel ballsLabel;
    public UILabel WinLabel;
    public UILabel[] plankLabels;
    public UISprite[] rays;
    public UISprite[] brightBarrels;
    public GameObject ball;
    [HideInInspector]
    public EventDelegate del;
    TweenScale tweenScale;
    TweenAlpha tweenAlpha;

    public bool isShine = true;
    private float scaleUpTime = 0.3f;
    private float rayAppearTime = 0.3f;
    private float rayDisappearTime = 0.3f;
    private float resetTime = 0.9f;
    public Color winTextColor = new Color(1f,0.965f,0f);  //#fff600
    public Color loseTextColor = new Color(0.957f,0.862f,0.631f);  //#f4dca1
    public Color winBaseColor;
    public Color loseBaseColor;
    float maxAlpha;


    //call this function to show full screen tap label
    public void ShowTapLabel()
    {
        tapLabel.SetActive(true);
        obstacles.SetActive(false);
        tweenScale = TweenScale.Begin(tapLabel.gameObject, scaleUpTime, Vector3.one);
        tweenScale.from = Vector3.zero;
        tweenScale.method = UITweener.Method.EaseIn;
        // Remembers the plank text colour to restore later: label 0's colour if labels 0 and 1
        // match, otherwise label 2's.
        loseTextColor = plankLabels[0].color == plankLabels[1].color ? plankLabels[0].color : plankLabels[2].color;
    }

    //call this function to hide full screen tap label
    public void HideTapLabel()
    {
        tapLabel.SetActive(false);
        obstacles.SetActive(true);
    }

    /// <summary>
    /// Shine mode fades in the ray, plus the bright barrel when there are any, then HideRay follows
    /// from the last tween created. Otherwise the plank's sprite turns winBaseColor, the plank
    /// scales in, and Reset runs after one second through the static coroutine runner. Both modes
    /// colour the label with winTextColor.
    /// </summary>
    public void ShowRay(int index)
    {
        if (isShine)
        {
            rays[index].gameObject.SetActive(true);
            // The ray's current alpha is captured before the fade-in so HideRay can fade from it
            // and Reset can restore it.
            maxAlpha = rays[index].alpha;
            //show ray
            tweenAlpha = (TweenAlpha)rays[index].gameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, rayAppearTime, 0, default(Vector3), default(Vector3), 100, 100, 0, maxAlpha);
            tweenAlpha.method = UITweener.Method.EaseIn;
            //show barrels
            if (brightBarrels.Length > 0)
            {
                brightBarrels[index].gameObject.SetActive(true);
                tweenAlpha = (TweenAlpha)brightBarrels[index].gameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, rayAppearTime, 0, default(Vector3), default(Vector3), 100, 100, 0, maxAlpha);
                tweenAlpha.method = UITweener.Method.EaseIn;
            }
            EventDelegate callHide = new EventDelegate(() => { HideRay(index); });
            callHide.oneShot = true;
            EventDelegate.Add(tweenAlpha.onFinished, callHide);
        }
        else
        {
            plankLabels[index].cachedTransform.parent.GetComponentInChildren<UISprite>().color = winBaseColor;
            plankLabels[index].cachedTransform.parent.gameObject.SetTween(TweenType.TweenScale, PlayStyle.Once, rayAppearTime, 0, Vector3.zero, Vector3.one, 100, 100, 1, 0);
            BallCatching.StartMyRoutine(WaitAndReset(index));
        }
        plankLabels[index].color = winTextColor;
    }

    /// <summary>
    /// Fades the ray and bright barrel from maxAlpha to 0, then runs Reset when the last of those
    /// tweens finishes.
    /// </summary>
    public void HideRay(int index)
    {
        //hide ray
        tweenAlpha = (TweenAlpha)rays[index].gameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, rayDisappearTime, resetTime, default(Vector3), default(Vector3), 100, 100, maxAlpha, 0);
        tweenAlpha.method = UITweener.Method.EaseOut;
        //hide barrels
        if (brightBarrels.Length > 0)
        {
            tweenAlpha = (TweenAlpha)brightBarrels[index].gameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, rayDisappearTime, resetTime, default(Vector3), default(Vector3), 100, 100, maxAlpha, 0);
            tweenAlpha.method = UITweener.Method.EaseOut;
        }
        EventDelegate callReset = new EventDelegate(() => { Reset(index); });
        callReset.oneShot = true;
        EventDelegate.Add(tweenAlpha.onFinished, callReset);
    }

    IEnumerator WaitAndReset(int index)
    {
        yield return new WaitForSeconds(1);
        Reset(index);
    }

    /// <summary>
    /// Puts the plank label back to loseTextColor. Shine mode hides the ray and barrel and restores
    /// the ray's alpha; otherwise the ball drops 1000 units and the plank sprite takes
    /// loseBaseColor. Finally del, set by BallCatching to its own Reset, continues the round.
    /// </summary>
    public void Reset(int index)
    {
        plankLabels[index].color = loseTextColor;
        if (isShine)
        {
            rays[index].gameObject.SetActive(false);
            rays[index].alpha = maxAlpha;
            //hide barrels
            if (brightBarrels.Length > 0)
            {
                brightBarrels[index].gameObject.SetActive(false);
            }
        }
        else
        {
            ball.transform.localPosition -= Vector3.up * 1000;
            plankLabels[index].cachedTransform.parent.GetComponentInChildren<UISprite>().color = loseBaseColor;
        }
        if (del != null)
        {
            del.Execute();
        }
    }
}
