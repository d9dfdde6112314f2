using UnityEngine;

[System.Serializable]
public abstract class SpinningManagerAbstract {
    public PaylineGeneration paylineGenerator;  //Reference class PaylineGeneration Instance
    public PoolManager pool;                    // Reference class PoolManager Instance, it generates symbols
    /// <summary>
    /// One flag per column; it is true from StartSpin until that reel reports it has stopped.
    /// </summary>
    public bool[] underSpin { get; protected set; }
    public bool[] canStop;
    /// <summary>
    /// Indexed by column and static, so each reel can read which columns have landed during
    /// anticipation.
    /// </summary>
    public static bool[] initialSpinCompleted;
    protected bool generatingPaylines;
    public bool spinning;
    /// <summary>
    /// Must run before InitializeIndividualReels, since it creates the per-column arrays.
    /// </summary>
    public abstract void Initialize();

    public abstract void InitializeIndividualReels(ReelSpinningManager manager);

    public abstract void StartSpin(ReelSpinningManager spinningManager);

    public abstract void StopSpin(int reelNumber);

    public abstract void SetOutcome(ReelSpinningManager spinningManager);

    /// <summary>
    /// Reverses reel spin direction to down to up for Free Spin mode only.
    /// </summary>
    public abstract void SetFreeSpinMode();

    /// <summary>
    /// shows paylines on its own without user intervention when sets AutoSpin.
    /// </summary>
    public abstract void SetAutoSpinMode();

    /// <summary>
    /// Reverse reel spin from up to down
    /// </summary>
    public abstract void SetNormalSpin();

    /// <summary>
    /// Called when individual reel stops spin 
    /// </summary>
    public abstract void SingleReelSpinStopped(int reelNumber);

    /// <summary>
    /// Check if any reel is underspin, if any then return not yet completed - false
    /// </summary>
    public abstract bool CheckSpinCompleted();

    /// <summary>
    /// Show all paylines based on normal or auto spin mode
    /// </summary>
    public abstract void ShowPaylines();

    public abstract void HidePaylines();
}
