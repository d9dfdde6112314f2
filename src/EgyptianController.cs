/*
 * Gives a machine a fixed bonus multiplier table, a single free-spin setup, and sticky wilds tied
 * to the free-spin round. The handlers are attached and detached in ControllerInitialized. A
 * free-spin start calls ShowStickyWild(2, false), and a free-spin end calls HideStickyWild(-1).
 */
using UnityEngine;
using Network.Data;

public class EgyptianController : Controller
{
    public override int GetBonusMultiplier()
    {
		int multiplier = 1;
		// Maps the current bonus count to a multiplier: 3 gives 1, 4 gives 5, 5 gives 10. Any
		// other count, including 0 or more than 5, keeps the default of 1.
		if(PayoutCalculation.currentBonusCount == 3)
		{
			multiplier = 1;
		}
		else if(PayoutCalculation.currentBonusCount == 4)
		{
			multiplier = 5;
		}
		else if(PayoutCalculation.currentBonusCount == 5)
		{
			multiplier = 10;
		}
        return multiplier;
    }

    public override void ControllerInitialized(bool initialized)
    {
        if (initialized)
        {
            EventManager.FreeSpinEndEvent += HandleFreeSpinEndEvent;
            EventManager.FreeSpinStartEvent += HandleFreeSpinStartEvent;
        }
        else
        {
            EventManager.FreeSpinEndEvent -= HandleFreeSpinEndEvent;
            EventManager.FreeSpinStartEvent -= HandleFreeSpinStartEvent;
        }
    }

    void HandleFreeSpinStartEvent()
    {
        pool.ShowStickyWild(2, false);
    }

    void HandleFreeSpinEndEvent()
    {
        Debug.Log("StartFreeSpinEvent");
        pool.HideStickyWild(-1);
    }

    protected override void SetFreeSpinVariables(int choice)
    {
        Debug.Log("FreeSpinVariables");
        // The choice argument is ignored, so every free-spin round uses math model 1 with
        // multiplier 1, and that model is saved for restoring later.
        currentMachine.Setup(mathData, 1);
        EconomyManager.saveData.freeSpinMathModel = 1;
        Model.Machine.SlotMachineBase.Multiplier = 1;
    }

    protected override void PlayReelSound()
    {
        Audiomanager.Audio.PlaySfx(SFX.ReelSpinning);
    }
}
