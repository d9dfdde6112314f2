/*
 * Runs a pick-until-two-match bonus round: each click on an item reveals a prize, and the round
 * ends when the pre-drawn winning prize appears a second time. SetPrizes builds the prize list and
 * draws the winner from weighted tables, and OnUpdate handles the clicks and picks what each item
 * shows. WaitAndShowExit waits for MatchTwoAnimator to finish, then either pays out or, if the
 * lower round's top prize was won, starts a higher round that adds to FinalAmount. EventManager
 * events load the tables and activate the object, and DeactiveGame reports the total to
 * GameController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class MatchTwo : MonoBehaviour
{
    public MatchTwoAnimator anim;

    List<string> prizes = new List<string>();
    string winningPrize;
    bool isHigher = false;
    public bool isTesting;
    List<string> prizesUncovered;

    /// <summary>
    /// Maps each prize multiplier to its weight for the first round; SetPrizes turns the weights
    /// into draw counts.
    /// </summary>
    Dictionary<int,float> mathModelLower = new Dictionary<int, float>()
    {
        {1, 0.2f},
        {2, 0.2f},
        {3, 0.2f},
        {4, 0.2f},
        {5, 0.2f}
    };
    
    /// <summary>
    /// Weights for the higher round, which is reached by winning the lower round's top prize.
    /// </summary>
    Dictionary<int,float> mathModelHigher = new Dictionary<int, float>()
    {
        {6, 0.2f},
        {7, 0.2f},
        {8, 0.2f},
        {9, 0.2f},
        {10, 0.2f}
    };

    private int MiniGameMultiplier = 1000;
    private float bet = 5;
    private float finalAmount;
    /// <summary>
    /// Formatted amount that shows as HIGHER instead of a sum; it is empty in the higher round, so
    /// no prize matches it there.
    /// </summary>
    private string maxPrize;
    /// <summary>
    /// Items already clicked in this round; OnUpdate ignores repeat clicks on them.
    /// </summary>
    List<GameObject> selectedObjs;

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
    }

    void SetPrizes()
    {
        prizes.Clear();
        List<int> rates = new List<int>();
        if (isHigher)
        {
            foreach (var i in mathModelHigher)
            {
                // Each key is added (int)(weight * 100) times, truncated, so a weight of 0.2 gives
                // 20 entries and the draw below is weighted by these counts.
                int loop = (int) (i.Value * 100);
                for (int j = 0; j < loop; j++)
                {
                    rates.Add(i.Key);
                }

                prizes.Add(string.Format("{0:n0}", (i.Key * bet * MiniGameMultiplier)));
            }

            maxPrize = string.Empty;
            // Example: a drawn key of 8 with bet 5 and multiplier 1000 gives 40,000, which is
            // added on top of the lower round's win.
            float winAmount = rates[Random.Range(0, rates.Count)] * bet * MiniGameMultiplier;
            winningPrize = string.Format("{0:n0}", winAmount);
            FinalAmount += winAmount;
        }
        else
        {
            foreach (var i in mathModelLower)
            {
                int loop = (int) (i.Value * 100);
                for (int j = 0; j < loop; j++)
                {
                    rates.Add(i.Key);
                }

                prizes.Add(string.Format("{0:n0}", (i.Key * bet * MiniGameMultiplier)));
            }

            // The highest key's amount marks the top prize; with the default table that is 5 × 5 ×
            // 1000 = 25,000.
            maxPrize = string.Format("{0:n0}",
                mathModelLower.Keys.Max() * bet * MiniGameMultiplier);
            // The lower round sets FinalAmount outright, while the higher round adds to it.
            FinalAmount = rates[Random.Range(0, rates.Count)] * bet * MiniGameMultiplier;
            winningPrize = string.Format("{0:n0}", FinalAmount);
        }
    }

    void ShowEntryDialogBox()
    {
        // Each activation starts back in the lower round.
        isHigher = false;
        if (!isTesting)
            anim.entryDialogBox.SetActive(true);
    }

    [ContextMenu("Start Bonus Game")]
    public void StartBonusGame()
    {
        anim.Initialize();
        SetPrizes();
        selectedObjs = new List<GameObject>();
        StartCoroutine("OnUpdate");
        
        if (!isTesting)
            anim.entryDialogBox.SetActive(false);
    }

    void ShowExitDialogBox()
    {
        if(!isTesting)
            anim.exitDialogBox.SetActive(true);
    }
    
    IEnumerator OnUpdate()
    {
        prizesUncovered = new List<string>();
        while (true)
        {
            if (!anim.inTransition && Input.GetMouseButtonDown(0) && UICamera.hoveredObject != null && !selectedObjs.Contains(UICamera.hoveredObject))
            {
                int index = anim.itemsBase.ToList().FindIndex(t => t.cachedGameObject == UICamera.hoveredObject);
                if (index != -1)
                {
                    if (!isTesting)
                    {
                        Audiomanager.Audio.PlaySfx(SFX.Bet_Click);
                    }
                    selectedObjs.Add(UICamera.hoveredObject);
                    // Each click redraws from every prize. A prize already shown once is either
                    // the winner, which ends the round, or is dropped and redrawn, so losing
                    // prizes appear only once and, with five prizes, the winner comes by the sixth
                    // click at the latest.
                    List<string> tempPrizes = new List<string>(prizes);
                    string prize = string.Empty;
                    bool next;
                    do
                    {
                        next = false;
                        prize = tempPrizes[Random.Range(0, tempPrizes.Count)];
                        if (prizesUncovered.Contains(prize))
                        {
                            // The comparison works on formatted strings, which match because
                            // winningPrize and prizes use the same format.
                            if (prize.Equals(winningPrize))
                            {
                                anim.ShineItem(index, prize, prize == maxPrize);
                                SetWin();
                                yield break;
                            }
                            tempPrizes.Remove(prize);
                            next = true;
                        }
                    } while (next);

                    anim.ShineItem(index, prize, prize == maxPrize);
                    prizesUncovered.Add(prize);
                }
            }
            yield return null;
        }
    }
    
    void SetWin()
    {
        Debug.Log("u won");
        // Wait for the animation, then show the popup or repeat the game
        StartCoroutine(WaitAndShowExit());
    }

    IEnumerator WaitAndShowExit()
    {
        while (anim.inTransition)
        {
            yield return null;
        }
        // Winning the lower round's top prize starts the higher round: Reset clears the shown
        // items, and StartBonusGame re-initializes the animator and draws again with isHigher set.
        if (!isHigher && winningPrize.Equals(maxPrize))
        {
            isHigher = true;
            Reset();
            StartBonusGame();
        }
        else
            ShowExitDialogBox();
    }

    
    public void DeactiveGame()
    {
        GameController.ControllerInstance.MiniGameOver(FinalAmount,6);
        gameObject.SetActive(false);
        // Reset nulls the animator's arrays, so StartBonusGame must run Initialize before the next
        // round.
        Reset();

        if(!isTesting)
            anim.exitDialogBox.SetActive(false);
    }

    void ActiveGame(object betObj,object multiplier)
    {
        gameObject.SetActive(true);
        bet = (float)betObj;
        FinalAmount = 0;
        MiniGameMultiplier = (int)multiplier;
        ShowEntryDialogBox();
    }

    void LoadData(object data)
    {
        Debug.Log("Data : " + data);
        Load_GameData((string)data);
        if (!isTesting)
            EventManager.MiniGameLoaded();
    }

    public void Load_GameData(string txtData)
    {
        mathModelLower.Clear();
        mathModelHigher.Clear();
        string[] data = txtData.Split(new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < 5; i++)
        {
            mathModelLower.Add(int.Parse(data[i].Split('\t')[0]), float.Parse(data[i].Split('\t')[1], CultureInfo.InvariantCulture));
        }
        
        for (int i = 5; i < 10; i++)
        {
            mathModelHigher.Add(int.Parse(data[i].Split('\t')[0]),float.Parse(data[i].Split('\t')[1], CultureInfo.InvariantCulture));
        }
    }
    
    public void Reset()
    {
        anim.Reset();
    }

    private void OnDestroy()
    {
        EventManager.LoadMiniGameEvent -= new EventHandle(LoadData);
        EventManager.StartMiniGameEvent -= ActiveGame;
    }
}
