/*
 * Animates one reel column. It builds a strip of random symbol objects under the column's Reel
 * parent. While a spin is active it slides the strip down or up one gap per timed step and wraps
 * the end symbol round, so the strip looks endless. Update advances one scaled timer that both the
 * step motion and the final spring settle read. Stopping is counted in steps; once they run out
 * with an outcome ready, the reel raises the outcome event, bounces the pool's visible symbols
 * into place and reports itself stopped. Reels coordinate anticipation slowdowns through the
 * static initialSpinCompleted array and the anticipation event.
 */
using UnityEngine;
using System.Collections;

public class ReelSpinningIndividual : MonoBehaviour {

    //public variables
    public int reelID;
    /// <summary>
    /// True from StartSpinning until the settle reaches 0.6 on the timer; OnPreRender does nothing
    /// while it is false.
    /// </summary>
    public bool underSpin;
    /// <summary>
    /// Set once the settle passes 0.3 in the current spin; while it is false, anticipation events
    /// can still lengthen this reel's spin.
    /// </summary>
    bool initialSpinCompleted;

    //private variables
    GameObject reelParent;
    /// <summary>
    /// Strip objects ordered top to bottom by index; Spinning rotates the array each step so index
    /// 0 stays the topmost, and the settle relies on this when it reads the first rowCount entries.
    /// </summary>
    GameObject[] SymbolsReel;
    PoolManager pool;
    float gap;                      //gap between symbols
    float timeStep;                 //execution speed
    float duration;                 //set of each symbol of reel
    int nSteps;                     //number of steps at the top speed
    /// <summary>
    /// Scaled clock advanced in Update; it is reset to zero when the reel enters its settle, so
    /// springTween starts at the beginning of its curve.
    /// </summary>
    float UniversalTimer;
    float maxDistance;              //maximum position of symbol from center
    /// <summary>
    /// Symbol positions at the start of the current step; the in-step motion is an offset from
    /// these.
    /// </summary>
    Vector3[] initialPos;
    /// <summary>
    /// Timer value at which the current step ends.
    /// </summary>
    float actualDuration;
    bool stopSpin;
    /// <summary>
    /// Makes the outcome event fire on the first settle frame only.
    /// </summary>
    bool displayOutcomeSymbols;
    /// <summary>
    /// Set by the spinning strategy when the outcome symbols are ready; a reel that reaches its
    /// step count without it keeps spinning five more steps at a time.
    /// </summary>
    public bool isOutcomeAvailable;
    /// <summary>
    /// 1 moves the strip down and -1 moves it up.
    /// </summary>
    int direction;

    int currentStep;
    /// <summary>
    /// Length of the strip; Initialize builds it with +=, starting from the field's default of
    /// zero.
    /// </summary>
    int viewSymbolCount;

    void OnEnable() {
        // ShowOutcomeSymbols carries a zero-based reel index and every reel raises it, so HideReel
        // acts only on its own index.
        EventManager.ShowOutcomeSymbolsEvent += HideReel;
        EventManager.AnticipationSpinEvent += AnticipationSpin;
    }

    void OnDisable() {
        EventManager.ShowOutcomeSymbolsEvent -= HideReel;
        EventManager.AnticipationSpinEvent -= AnticipationSpin;
    }

    /// <summary>
    /// Initializes reel, instance of symbols, setup speed and sync all symbols at the start
    /// </summary>
    public void Initialize(int id, ReelSpinningManager spinningManager) {
        pool = GameController.ControllerInstance.pool;
        reelID = id;
        gap = ReelSpinningManager.gap;
        timeStep = ReelSpinningManager.timeStep;
        duration = ReelSpinningManager.duration;
        // Needs minimumSteps and gapMargin to be set already by ReelSpinningManager.
        CalculateNSteps(id);
        reelParent = GameObject.Find("Reel" + id);

        // Adds this column's member count for every symbol group; the array is indexed [group,
        // column] and id is one-based.
        for(int i=0; i<Model.Machine.SlotMachineBase.groupMemberCountPerReel.GetLength(0); i++) {
            viewSymbolCount += Model.Machine.SlotMachineBase.groupMemberCountPerReel[i, id - 1];
        }
        // Adds one slot per non-group symbol plus five spares. Example: groups of 3 and 2 on this
        // reel, with 10 symbols and 2 groups, give 5 + 8 + 5 = 18 slots.
        viewSymbolCount += spinningManager.symbolCount - Model.Machine.SlotMachineBase.groupMemberCountPerReel.GetLength(0) + 5;

        SymbolsReel = new GameObject[viewSymbolCount];
        // Runs after reelID is set, because it reads this column's sticky wild flag.
        ShowReel();

        int[] SymbolCounts = new int[Model.Machine.SlotMachineBase.groupMemberCountPerReel.GetLength(0)];
        for(int i=0; i<SymbolCounts.Length; i++) {
            SymbolCounts[i] = Model.Machine.SlotMachineBase.groupMemberCountPerReel[i, id - 1];
        }

        for(int i=0; i<viewSymbolCount; i++) {
            int index = UnityEngine.Random.Range(0, spinningManager.symbolCount);
            if(index < SymbolCounts.Length) {
                // A group is placed only if all its members fit before the end of the strip;
                // otherwise a non-group symbol is drawn for this slot.
                if (SymbolCounts[index] != 0 && i + SymbolCounts[index] <= SymbolsReel.Length) {
                    InstantiateReelSymbols(spinningManager.symbolPrefabs[index], i, false); //instantiate a prefab, can be spined from inspector field
                    for (int j = 1; j < SymbolCounts[index]; j++) {
                        // Individually drawn groups get a prefab copy in every member slot; other
                        // groups get empty objects in the extra slots, so only the first slot
                        // shows the prefab.
                        if (Model.Machine.SlotMachineBase.individualGroup[index]) {
                            InstantiateReelSymbols(spinningManager.symbolPrefabs[index], i + j, false);
                        } else {
                            InstantiateReelSymbols(null, i + j, false);
                        }
                    }
                    // Example: a group with count 3 at i = 4 fills slots 4, 5 and 6, and the loop
                    // continues at 7.
                    i += (SymbolCounts[index] - 1);
                } else if (SymbolCounts[index] == 0) {
                    InstantiateReelSymbols(spinningManager.symbolPrefabs[index], i, false); //instantiate a prefab, can be spined from inspector field
                    continue;
                } else {
                    // Draws only from the indexes past the groups, which are single-slot symbols.
                    index = UnityEngine.Random.Range(SymbolCounts.Length, spinningManager.symbolCount);
                    InstantiateReelSymbols(spinningManager.symbolPrefabs[index], i, false); //instantiate a prefab, can be spined from inspector field
                    continue;
                }
            } else {
                InstantiateReelSymbols(spinningManager.symbolPrefabs[index], i, false); //instantiate a prefab, can be spined from inspector field
                continue;
            }
        }
        
        InitialSymbolPositionsSetup();//setting up symbol's position at God Position
    }

    void CalculateNSteps(int id) {
        // FreeSpin, and AutoSpin with fast spin, add one step per reel; other states add six. With
        // minimumSteps 10 and gapMargin 10, the fast case gives 11, 12 and 13 steps for reels 1 to
        // 3 and the normal case gives 16, 22 and 28, so later reels stop later.
        if (GameController.ControllerInstance.GameStates == GameStatesTypes.FreeSpin || 
            (GameController.ControllerInstance.GameStates == GameStatesTypes.AutoSpin && Game.SlotGame.Server.PlayerLocalData.FastSpin)) {
            nSteps = ReelSpinningManager.minimumSteps - 9 + (id * ReelSpinningManager.gapMargin - 9 * (id - 1));
        } else {
            nSteps = ReelSpinningManager.minimumSteps - 4 + (id * ReelSpinningManager.gapMargin - 4 * (id - 1));
        }
        
    }

    /// <summary>
    /// Instantiating symbol into the reel
    /// </summary>
    void InstantiateReelSymbols(GameObject symbolPrefab, int index, bool isEmpty) {
        //instantiating symbol
        if (symbolPrefab != null) {
            if (!isEmpty) {
                SymbolsReel[index] = Instantiate(symbolPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            }
        } else {
            // A null prefab yields an empty placeholder that still takes a slot in the strip.
            SymbolsReel[index] = new GameObject();
        }
        // Parenting under the Reel object makes the positions set later local to this column.
        SymbolsReel[index].transform.parent = reelParent.transform;
        SymbolsReel[index].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Change sprired of symbols placed at given index
    /// </summary>
    void ChangeSymbolSprites(Sprite iSprite, int index, bool isEmpty) {
        SymbolsReel[index].GetComponent<SpriteRenderer>().sprite = iSprite;
        SymbolsReel[index].SetActive(true);
    }

    public void ReSetupReel(ReelSpinningManager spinningManager) {

    }

    /// <summary>
    /// Applying gap to symbols on reel and setting it at initial position.
    /// </summary>
    void InitialSymbolPositionsSetup() {
        // Finds the y of slot 0 so the strip is centred, shifted half a gap when strip length plus
        // visible rows is odd. Example: gap 1, 10 slots and 3 rows give 11 - 1 = 10, halved to 5,
        // minus 1 gives 4, so the slots run from 4 down to -5; with 4 rows they run from 4.5 down
        // to -4.5.
        float position = gap * SymbolsReel.Length + gap;
        if ((viewSymbolCount + Model.Machine.SlotMachineBase.rowCount) % 2 != 0) {
            position -= gap;
        }
        position /= 2;
        position -= gap;
        maxDistance = position; // find maximum postion of object from center

        for (int i = 0; i < SymbolsReel.Length; i++) //setting up symbols position at god view state
        {
            Vector3 tPos = Vector3.zero;
            tPos.y = position - (gap * i);
            SymbolsReel[i].transform.localPosition = tPos;
        }

        initialPos = new Vector3[SymbolsReel.Length];
        for (int i = 0; i < initialPos.Length; i++) { //assigning initial positions before spining
            initialPos[i] = SymbolsReel[i].transform.localPosition;
        }
        // The first step ends one duration after the current timer value.
        actualDuration = duration + UniversalTimer;
    }

    /// <summary>
    /// Disable reel from camera view
    /// </summary>
    void HideReel(object args) {
        if ((System.Int32)args == reelID - 1) {
            reelParent.SetActive(false);
        }
    }

    /// <summary>
    /// Enabling reel in camera view
    /// </summary>
    void ShowReel() {
        // A column with a sticky wild keeps its spinning strip hidden.
        if (Model.Machine.SlotMachineBase.stickyWildColumn != null && Model.Machine.SlotMachineBase.stickyWildColumn[reelID - 1]) {
            reelParent.SetActive(false);
        } else {
            reelParent.SetActive(true);
        }
    }

    void OnPreRender() {
        if (underSpin) {
            if (!stopSpin) {
                Spinning();
            } else {
                //showing symbols
                if (displayOutcomeSymbols) {
                    // Cleared first so the outcome event and the award star flag are raised once
                    // per spin.
                    displayOutcomeSymbols = false;
                    PoolManager.showAwardStar = true;
                    EventManager.ShowOutcomeSymbols(reelID - 1);

                }
                SpinningStopEffect();
            }
        }
    }

    //reseting variables before spining
    public void StartSpinning(ReelSpinningManager spinningManager) {
        ShowReel();
        // nSteps and timeStep are rebuilt here because StopSpinning and AnticipationSpin change
        // them during a spin.
        CalculateNSteps(reelID);
        timeStep = ReelSpinningManager.timeStep;
        actualDuration = UniversalTimer + duration;
        currentStep = 0;
        stopSpin = false;
        underSpin = true;
        initialSpinCompleted = false;
        displayOutcomeSymbols = true;
        Audiomanager.Audio.isDoubleClickOnSpin = false;
    }

    /// <summary>
    /// Performs the same reset as StartSpinning after waiting time seconds, but leaves the
    /// double-click flag as it is.
    /// </summary>
    IEnumerator DelayedStart(float time, ReelSpinningManager spinningManager) {

        yield return new WaitForSeconds(time);
        ShowReel();
        CalculateNSteps(reelID);
        timeStep = ReelSpinningManager.timeStep;
        actualDuration = UniversalTimer + duration;
        currentStep = 0;
        stopSpin = false;
        underSpin = true;
        initialSpinCompleted = false;
        displayOutcomeSymbols = true;
    }

    public void StopSpinning() {
        if (isOutcomeAvailable) {
            // Counts from the current step so the stop comes soon, and adding reelID staggers the
            // reels: reel 1 stops 6 steps later and reel 5 stops 10 steps later.
            nSteps = currentStep + 5 + reelID;
        }
    }

    /// <summary>
    /// set indications of win symbols in view of the reel 
    /// </summary>
    void AnticipationSpin() {        
        // specialSymbol counts each special kind among the landed symbols of settled reels;
        // reelSpecialSymbol counts the unsettled reels, this one included, whose column can carry
        // that kind.
        int[] specialSymbol = new int[Model.Machine.SlotMachineBase.specialSymbolCount.GetLength(0)];
        int[] reelSpecialSymbol = new int[Model.Machine.SlotMachineBase.specialSymbolCount.GetLength(0)];
        bool check = false;
        if (!initialSpinCompleted) {
            int[] rowStartIndex = SlotMachineFactory.GetRowStartIndex(GameController.ControllerInstance.MachineType);  
            for (int i = 0; i < Model.Machine.SlotMachineBase.columnCount; i++) {
                // Columns may differ in height, so each column's visible rows run from its start
                // row for rowCountirregular rows.
                int endRow = rowStartIndex[i] + Model.Machine.SlotMachineBase.rowCountirregular[i];
                if (SpinningManagerAbstract.initialSpinCompleted[i]) { 
                    for (int j = rowStartIndex[i]; j < endRow; j++) {
                        int temp = Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i];
                        if (temp == (int)OutcomeSpecialSymbols.NilSymbol) {
                            specialSymbol[0]++;
                            if(specialSymbol[0] >= 2){
                                check = true;
                                
                            }
                        } else if (temp == (int)OutcomeSpecialSymbols.DollarSymbol) {
                            specialSymbol[1]++;
                            if (specialSymbol[1] >= 2) {
                                check = true;
                               
                            }
                        } else if (temp == (int)OutcomeSpecialSymbols.TwoReelSymbol) {
                            specialSymbol[2]++;
                            if (specialSymbol[2] >= 2) {
                                check = true;
                               
                            }
                        }
                    }
                } else {
                    for (int k = 0; k < Model.Machine.SlotMachineBase.specialSymbolCount.GetLength(0); k++) {
                        if (Model.Machine.SlotMachineBase.specialSymbolCount[k, i] > 0) {
                            reelSpecialSymbol[k]++;
                        }
                    }
                }
            }
            // Any kind with two landed symbols triggers the sound. The spin is lengthened only
            // when landed plus possible symbols reach three and this column can carry that kind;
            // for example, two landed in reels 1 and 2 plus reels 3 to 5 pending gives 2 + 3.
            if (check) {
                StartCoroutine(Audiomanager.Audio.CompleteReelSoundStop(0.3f));
                if (!Audiomanager.Audio.isDoubleClickOnSpin)
                    Audiomanager.Audio.PlaySfx(SFX.Snare2);
                for (int i = 0; i < Model.Machine.SlotMachineBase.specialSymbolCount.GetLength(0); i++) {
                    if ((reelSpecialSymbol[i] + specialSymbol[i]) >= 3 && Model.Machine.SlotMachineBase.specialSymbolCount[i, reelID - 1] > 0) {
                        // A larger timeStep shortens each step, while 15 steps are added; at 1.2
                        // they take about 15 × 0.055 / 1.2 ≈ 0.69 of game time. Each anticipation
                        // event raised before this reel settles can add another 15.
                        timeStep = ReelSpinningManager.timeStep + 0.2f;
                        nSteps = nSteps + 15;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spins the reel.
    /// </summary>
    void Spinning() {
        if (UniversalTimer <= actualDuration) {
            // The first argument is the time since the step began, UniversalTimer -
            // (actualDuration - duration). Example: 0.0275 into a 0.055 step moves the symbols gap
            // / 2.
            float progress = LinearTween(UniversalTimer - actualDuration + duration, gap, 0, duration);
            for (int i = 0; i < SymbolsReel.Length; i++) {
                Vector3 Pos = Vector3.zero;
                Pos.y = (-direction * progress) + initialPos[i].y;
                SymbolsReel[i].transform.localPosition = Pos;
            }
        } else {
            currentStep++;
            if (currentStep >= nSteps) {
                // Stopping waits for the outcome; without it the target moves five steps further
                // and the check repeats at each step end.
                if (isOutcomeAvailable) {
                    stopSpin = true;
                    // Restarts the clock for the settle's spring curve.
                    UniversalTimer = 0;
                    isOutcomeAvailable = false;
                } else {
                    nSteps += 5;
                }
            }

            // Snaps every symbol to exactly one gap past its step start, which removes any
            // overshoot from the last frame.
            for (int i = 0; i < SymbolsReel.Length; i++) {
                Vector3 Pos = Vector3.zero;
                Pos.y = (-direction * gap) + initialPos[i].y;
                SymbolsReel[i].transform.localPosition = Pos;
            }
            // The symbol that left the strip is moved to the far end before the array rotates: when
            // direction is 1 the last wraps from the bottom to the top slot, when -1 the first wraps
            // from the top to the bottom slot, and the strip appears endless.
            SymbolsReel[direction == 1 ? SymbolsReel.Length - 1 : 0].transform.localPosition = new Vector3(0f, direction == 1 ? maxDistance : maxDistance - gap * (SymbolsReel.Length - 1), 0f);
            // Rotating keeps the index order top to bottom after the wrap.
            if(direction == 1) {
                GameObject temp = SymbolsReel[SymbolsReel.Length - 1];
                for (int i = SymbolsReel.Length - 1; i >= 1; i--) {
                    SymbolsReel[i] = SymbolsReel[i - 1];
                }
                SymbolsReel[0] = temp;
            } else {
                GameObject temp = SymbolsReel[0];
                for (int i = 0; i < SymbolsReel.Length - 1; i++) {
                    SymbolsReel[i] = SymbolsReel[i + 1];
                }
                SymbolsReel[SymbolsReel.Length - 1] = temp;
            }                   

            // The next step ends one duration from now, and these new positions become the base
            // for its motion.
            actualDuration = UniversalTimer + duration;
            for (int i = 0; i < initialPos.Length; i++) {
                initialPos[i] = SymbolsReel[i].transform.localPosition;
            }
        }
    }

    /// <summary>
    /// It puts symbols into the actual position on camera view, It produces a bouncing effect.
    /// </summary>
    void SpinningStopEffect() {
        int visibleRowCount = Model.Machine.SlotMachineBase.rowCount;
        // springTween returns -sin(5t)·e^(-t) for t in [0, 0.6]. It is 0 at t = 0, about -0.74 at
        // 0.3 and about -0.08 at 0.6, so the symbols dip past their rest place and come back.
        float offset = springTween(0f, UniversalTimer);

        // Offsets near zero, at the very start and at the end of the curve, also reset this reel's
        // pool positions.
        if (Mathf.Abs(offset) < 0.1f) { //check offset no is very close to 0, make it 0, avoiding further calculations
            pool.ResetPositions(reelID);
            offset = 0;
        }
        // At 0.6 the settle is over: the reel leaves underSpin and reports its zero-based index so
        // the strategy can mark the column stopped.
        if (UniversalTimer >= 0.6f) {
            underSpin = false;
            PoolManager.showAwardStar = false;
            EventManager.SingleReelStopped(reelID - 1);
            if (!Audiomanager.Audio.isDoubleClickOnSpin)
                Audiomanager.Audio.PlaySfx(SFX.SingleReelStop2);
        }
        // Halfway through the settle the reel counts as landed, so the anticipation check in every
        // reel can use this column's outcome symbols.
        if (UniversalTimer >= 0.3f && !initialSpinCompleted) {
            initialSpinCompleted = true;
            SpinningManagerAbstract.initialSpinCompleted[reelID - 1] = true;
            EventManager.AnticipationSpin();
        }

        for (int i = 0; i < visibleRowCount; i++)
        { //applying position to symbols
            Vector3 tpos = Vector3.zero; // position offset
            // direction flips the offset, so reels spinning up bounce the other way.
            tpos.y = direction * offset;
            SymbolsReel[i].transform.localPosition = tpos;
            // Pool indexes are column-major; for example, reel 2 with 3 rows uses 3, 4 and 5.
            int indexInList = (visibleRowCount * (reelID - 1) + i); //calculating index
            pool.SetSingleSymbolPosition(indexInList, tpos);//setting up symbol's pool position
        }
    }

    void Update() {
        // timeStep scales elapsed time, so larger values shorten both the steps and the settle.
        UniversalTimer += Time.deltaTime * timeStep;
    }

    public void SetDirection(int _direction) {
        direction = _direction;
    }

    #region TweeningEffect

    /// <summary>
    /// tewing effect used to spin
    /// </summary>
    float LinearTween(float t, float p, float b, float d) {
        // Computes b + (p - b) · t / d; Pow with an exponent of 1 leaves t unchanged.
        float c = p - b;
        t /= d;
        return b + c * Mathf.Pow(t, 1);
    }

    /// <summary>
    /// Gives jitter effect or bouncing back, used to settle down 
    /// </summary>
    float springTween(float start, float value) {
        // Clamping holds the curve at its 0.6 value once the settle is over.
        value = Mathf.Clamp(value, 0, .6f);
        value = -Mathf.Sin(5 * value) * Mathf.Exp(-1f * value);
        return start + (value);
    }

    float linear(float start, float end, float value) {
        return Mathf.Lerp(start, end, value);
    }
    #endregion

}
