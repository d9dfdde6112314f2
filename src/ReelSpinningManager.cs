/*
 * Sets up and drives reel spinning for the whole grid. Start publishes static spacing and timing
 * values, works out each visible cell's screen position, picks a spinning strategy by whether
 * cascading is on, and has it create the per-reel components, which copy those statics, so the
 * statics must be set first. Spin, stop, outcome, reel-stopped and payline events are forwarded to
 * the strategy, and FixedUpdate polls it to raise ReelSpinningStopped once all reels have settled.
 */
using UnityEngine;
using System;

public class ReelSpinningManager : MonoBehaviour {

    #region Public Variables

    public SpinningManagerAbstract manager;                          // Reference to the SpinningManagerAbstract Object
     
    public GameObject[] symbolPrefabs;                     //array of symbols to be instantiated to each reel
    public GameObject xpSymbolPrefab;
    public GameObject splitSymbolPrefab;
    public GameObject spriteSymbol;
    public int symbolCount;
    public float gapY;                             //distance gap between symbols
    public float scale;
    public float gapX;
    public float reelParentY;

    /// <summary>
    /// These statics are shared by all reels, which read them when they initialize or start a spin.
    /// </summary>
    public static float gap;
    public static float timeStep;                  //movement of spining
    public static float duration;                      //set of each symbol of reel
    public static float s_scale;
    public static int gapMargin;
    public static int minimumSteps;              //number of steps at the top speed
    /// <summary>
    /// Screen position of each visible cell, indexed row + rowCount × column.
    /// </summary>
    public static Vector3[] visibleSymbolsPosition;
    Transform[] reels;
    Transform reelContainer;
    #endregion

    // Use this for initialization
    void Start () {
        GameController.ControllerInstance.spinningManager = this;
        reels = new Transform[Model.Machine.SlotMachineBase.columnCount];
        // ReelContainer is a sibling of this object, and its children are named Reel1, Reel2 and
        // so on.
        reelContainer = transform.parent.Find("ReelContainer");
        for(int i=0; i < Model.Machine.SlotMachineBase.columnCount; i++) {
            reels[i] = reelContainer.Find("Reel" + (i + 1));
        }
        Application.targetFrameRate = 45;
        //see if cascade gameplay is enabled
        if(Model.Machine.SlotMachineBase.isCascading)
            manager = new SpinningManagerDefinition2();
        else
            manager = new SpinningManagerDefinition1();
       
        // Order matters: the strategy must exist before reels are built, the statics must be set
        // before reels copy them, and gap must be set before positions are computed.
        manager.Initialize();
        SetupReelSpinningVariables();
        GetSymbolPositions();
        InitializeIndividualReels();//initialize reel
        EventManager.ReelLoaded();
    }

    void OnEnable() {
        EventManager.StartSpinEvent += StartSpin;
        EventManager.StopSingleSpinEvent += StopSpin;
        EventManager.SpinMathProcessEvent += SetOutcome;
        EventManager.SingleReelStoppedEvent += SingleReelSpinStopped;
        EventManager.ShowPaylinesEvent += ShowPaylines;
        EventManager.HidePaylinesEvent += HidePaylines;
    }

    void OnDisable() {
        EventManager.StartSpinEvent -= StartSpin;
        EventManager.StopSingleSpinEvent -= StopSpin;
        EventManager.SpinMathProcessEvent -= SetOutcome;
        EventManager.SingleReelStoppedEvent -= SingleReelSpinStopped;
        EventManager.ShowPaylinesEvent -= ShowPaylines;
        EventManager.HidePaylinesEvent -= HidePaylines;
    }

    /// <summary>
    /// Instantiate individual reels
    /// </summary>
    void InitializeIndividualReels() {
        manager.InitializeIndividualReels(this);
    }

    /// <summary>
    /// Setup variables such as gap, scale, timeStep, duration, minimumSteps, gapMargin
    /// </summary>
    void SetupReelSpinningVariables() {
        gap = gapY;
        s_scale = scale;
        timeStep = 1;
        // At timeStep 1, one step of reel motion lasts 0.055 on the scaled timer.
        duration = .055f;
        minimumSteps = 10;
        gapMargin = 10;
    }

    void GetSymbolPositions() {
        int noOfRow = Model.Machine.SlotMachineBase.rowCount;
        int noOfColumn = Model.Machine.SlotMachineBase.columnCount;
        visibleSymbolsPosition = new Vector3[noOfRow * noOfColumn];
        float offsetX = 0f;
        float offsetY = 0f;
        // Centres the grid so the first column sits (n - 1) / 2 gaps from centre, for example 1.5
        // gaps for 4 columns and 2 for 5; the container's x is subtracted here and added back when
        // tempX is negated.
        if (noOfColumn % 2 == 0) {
            offsetX = (((float)noOfColumn / 2) - 1 + .5f) * gapX - reelContainer.localPosition.x;
        } else {
            offsetX = (((float)noOfColumn - 1) / 2) * gapX - reelContainer.localPosition.x;
        }
        // Rows follow the same rule from the top, with the container's y added directly.
        if (noOfRow % 2 == 0) {
            offsetY = (((float)noOfRow / 2) - 1 + .5f) * gap + reelContainer.localPosition.y;
        } else {
            offsetY = (((float)noOfRow - 1) / 2) * gap + reelContainer.localPosition.y;
        }
        float tempX = offsetX;
        for (int i = 0; i < noOfColumn; i++) {
            float tempY = offsetY + reels[i].localPosition.y;
            for (int j = 0; j < noOfRow; j++) {
                // x is negated so columns run left to right as tempX falls, and both axes are
                // multiplied by scale.
                visibleSymbolsPosition[(j + noOfRow * i)] = new Vector3(-tempX * scale, tempY * scale, 0);
                tempY -= gap;
            }
            tempX -= gapX;
        }
    }

    void FixedUpdate() {
        // CheckSpinCompleted runs only while a spin is active, because the shown strategy's check
        // starts a sound coroutine; clearing spinning first makes the stopped event fire once.
        if (manager.spinning && CheckSpinCompleted()) {
            manager.spinning = false;
            EventManager.ReelSpinningStopped();
        }
    }

    void StartSpin() {
        manager.StartSpin(this);
    }

    void StopSpin(object args) {
        // The event carries a zero-based reel index, and the shown strategy treats -1 as stopping
        // all reels.
        int reelNumber = (System.Int32)args;
        manager.StopSpin(reelNumber);
    }

    void SetOutcome() {
        manager.SetOutcome(this);
    }
    
    public void SetFreeSpinMode() {
        manager.SetFreeSpinMode();
    }
    public void SetAutoSpinMode() {
        manager.SetAutoSpinMode();
    }
    public void SetNormalSpin() {
        manager.SetNormalSpin();
    }

    /// <summary>
    /// Called by an event when a single reel has stoped 'underSpin'.
    /// </summary>
    void SingleReelSpinStopped(object args) {
        int reelNumber = (System.Int32)args;
        manager.SingleReelSpinStopped(reelNumber);
    }

    /// <summary>
    /// Check if All spining completed, If done then return true;
    /// </summary>
    bool CheckSpinCompleted() {
        return manager.CheckSpinCompleted();
    }
    
    void ShowPaylines() {
        manager.ShowPaylines();
    }

    void HidePaylines() {
        manager.HidePaylines();
    }
}
