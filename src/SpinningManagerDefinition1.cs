using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpinningManagerDefinition1 : SpinningManagerAbstract {
    ReelSpinningIndividual[] individualReels;


    public override void Initialize() {
        pool = GameObject.Find("SymbolPool").GetComponent<PoolManager>();
        paylineGenerator = GameObject.Find("ReelCamera").GetComponent<PaylineGeneration>();
        paylineGenerator.InitializeLines();
        underSpin = new bool[Model.Machine.SlotMachineBase.columnCount];
        canStop = new bool[Model.Machine.SlotMachineBase.columnCount];
        initialSpinCompleted = new bool[Model.Machine.SlotMachineBase.columnCount];
    }

    /// <summary>
    /// Instantiate individual reels, one per column
    /// </summary>
    public override void InitializeIndividualReels(ReelSpinningManager manager) {
        individualReels = new ReelSpinningIndividual[Model.Machine.SlotMachineBase.columnCount];
        for (int i = 0; i < individualReels.Length; i++) {
            individualReels[i] = manager.gameObject.AddComponent<ReelSpinningIndividual>();
            individualReels[i].Initialize(i + 1, manager);
            // Direction 1 spins top to bottom, and SetFreeSpinMode overrides this.
            individualReels[i].SetDirection(1);
        }
    }

    /// <summary>
    /// It starts spinning of each reel
    /// </summary>
    public override void StartSpin(ReelSpinningManager spinningManager) {
        //reset pool positions
        pool.ResetSymbolPositions();

        for (int i = 0; i < individualReels.Length; i++) {
            individualReels[i].ReSetupReel(spinningManager);
            individualReels[i].StartSpinning(spinningManager);
            underSpin[i] = true;
            canStop[i] = true;
            initialSpinCompleted[i] = false;
        }
        spinning = true;
    }

    /// <summary>
    /// Stop all reels to spin
    /// </summary>
    public override void StopSpin(int reelNumber) {
        // A reel number of -1 stops every reel. This also sets isDoubleClickOnSpin, which mutes
        // the per-reel stop and snare sounds.
        if (reelNumber == -1) {
            for (int i = 0; i < individualReels.Length; i++) {
                canStop[i] = false;
                individualReels[i].StopSpinning();
            }
            CoroutineStarter.Instance.StartCoroutine(PlayAllReelStopMusic());
            Audiomanager.Audio.isDoubleClickOnSpin = true;
        }
        else {
            // canStop is cleared either way, so a second stop request on the same reel does
            // nothing until the next StartSpin.
            if (canStop[reelNumber]) {
                individualReels[reelNumber].StopSpinning();
            }
            canStop[reelNumber] = false;
        }
    }

    /// <summary>
    ///It provides values of outcome to display.
    /// </summary>
    public override void SetOutcome(ReelSpinningManager spinningManager) {
        int[,] outcomeSymbols = new int[Model.Machine.SlotMachineBase.spinOutcomeSymbols.GetLength(0), Model.Machine.SlotMachineBase.spinOutcomeSymbols.GetLength(1)];

        for (int i = 0; i < outcomeSymbols.GetLength(1); i++) {
            for (int j = 0; j < outcomeSymbols.GetLength(0); j++) {
                if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] == (int)OutcomeSpecialSymbols.NilSymbol) {
                    // Special codes are mapped to prefab indexes past nSymbols, and ranges 1100
                    // and 1200 are offset further past the special and split-double symbols, so
                    // each one selects its own prefab block.
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.nSymbols;            //extra symbol that simply acts as normal symbol
                } else if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] == (int)OutcomeSpecialSymbols.DollarSymbol) {
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.nSymbols + 1;          //extra symbol that can have animation prefabs like bonus symbol
                } else if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] == (int)OutcomeSpecialSymbols.StaticWild) {
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.nSymbols + 2;
                } else if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] == (int)OutcomeSpecialSymbols.TwoReelSymbol) {
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.nSymbols + 2;
                } else if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] >= Model.Machine.SlotMachineBase.splitIdDouble && Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] < Model.Machine.SlotMachineBase.splitIdTriple) {
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] - Model.Machine.SlotMachineBase.splitIdDouble;
                    outcomeSymbols[j, i] += Model.Machine.SlotMachineBase.nSymbols + Model.Machine.SlotMachineBase.currentMathData.specialSymbol.GetLength(0);     //connecting bonus symbol indexes(1100) with those cascading symbols 
                } else if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] >= Model.Machine.SlotMachineBase.splitIdTriple && Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] < Model.Machine.SlotMachineBase.splitIdQuad) {
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i] - Model.Machine.SlotMachineBase.splitIdTriple;
                    outcomeSymbols[j, i] += Model.Machine.SlotMachineBase.nSymbols + Model.Machine.SlotMachineBase.currentMathData.specialSymbol.GetLength(0) + Model.Machine.SlotMachineBase.currentMathData.splitDoubleSymbol.GetLength(0);     //adds the split symbols with remaining symbol lenght so it can be instatited accordingly
                } else {
                    outcomeSymbols[j, i] = Model.Machine.SlotMachineBase.spinOutcomeSymbols[j, i];
                }
            }

        }

        //gives outcome symbols to pool
        pool.InstanceOutcomeSymbols(outcomeSymbols, spinningManager);

        for (int i = 0; i < outcomeSymbols.GetLength(1); i++) {
            // Reels stop only after this flag is set; until then their step target keeps growing.
            individualReels[i].isOutcomeAvailable = true;
        }
    }

    /// <summary>
    /// Reverses reel spin direction to down to up for Free Spin mode only.
    /// </summary>
    public override void SetFreeSpinMode() {
        paylineGenerator.SetFreeAutoSpinMode();
        int counter = 0;
        foreach (ReelSpinningIndividual obj in individualReels) {
            // In free spin, even-indexed reels spin in reverse and odd-indexed reels keep the
            // normal direction.
            if (counter % 2 == 0) {
                obj.SetDirection(-1);

            } else {
                obj.SetDirection(1);
            }
            counter++;
        }
    }


    /// <summary>
    /// shows paylines on its own without user intervention when sets AutoSpin.
    /// </summary>
    public override void SetAutoSpinMode() {
        paylineGenerator.SetFreeAutoSpinMode();
    }


    /// <summary>
    /// Reverse reel spin from up to down
    /// </summary>
    public override void SetNormalSpin() {
        paylineGenerator.SetNormalSpin();
        foreach (ReelSpinningIndividual obj in individualReels) {
            obj.SetDirection(1);
        }
    }

    /// <summary>
    /// Set completed single reel spin completed
    /// </summary>
    public override void SingleReelSpinStopped(int reelNumber) {
        underSpin[reelNumber] = false;
    }

    /// <summary>
    /// Check if any reel is underspin, if any then return not yet completed - false
    /// </summary>
    public override bool CheckSpinCompleted() {
        for (int i = 0; i < underSpin.Length; i++) {
            if (underSpin[i]) {
                return false;
            }
        }
        // Outside auto spin and free spin, the reel sound fades out with a 0.3 delay; in those
        // modes it stops immediately.
        if (GameController.ControllerInstance.GameStates != GameStatesTypes.AutoSpin && GameController.ControllerInstance.GameStates != GameStatesTypes.FreeSpin) {
            CoroutineStarter.Instance.StartCoroutine(Audiomanager.Audio.CompleteReelSoundStop(0.3f));
        } else {
            CoroutineStarter.Instance.StartCoroutine(Audiomanager.Audio.CompleteReelSoundStop(0));
        }
        return true;
    }

    public override void ShowPaylines() {
        paylineGenerator.ShowPaylines();
    }

    /// <summary>
    /// Stops the genration of paylines
    /// </summary>
    public override void HidePaylines() {
        spinning = false;
        generatingPaylines = false;
        paylineGenerator.StopPaylineDisplay();
    }

    IEnumerator PlayAllReelStopMusic() {
        // The stop sound is delayed so it sounds after the reels settle.
        yield return new WaitForSeconds(0.7f);
        Audiomanager.Audio.PlaySfx(SFX.SingleReelStop2);
    }
}
