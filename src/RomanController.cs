public class RomanController : Controller
{
    protected override void ShowAnimalDialogueBox(int freeSpinCount)
    {
        // Always passes -1, whatever free-spin count the caller supplied.
        base.ShowAnimalDialogueBox(-1);
    }

    protected override void PlayReelSound()
    {
        Audiomanager.Audio.PlaySfx(SFX.ReelSpinning);
    }

    /// <summary>
    /// The choice picks a trade-off between spins and multiplier: 1 gives 5 spins at ×4, 2 gives 10
    /// spins at ×2, and 3 gives 20 spins at ×1, each with its own math model, which is the one
    /// saved in freeSpinMathModel.
    /// </summary>
    protected override void SetFreeSpinVariables(int choice)
    {
        base.SetFreeSpinVariables(choice);
        if(choice == 1)
        {
            Model.Machine.SlotMachineBase.CurrentFreeSpins = 5;
            currentMachine.Setup(mathData, 1);
            EconomyManager.saveData.freeSpinMathModel = 1;
            Model.Machine.SlotMachineBase.Multiplier = 4;
        }
        else if(choice == 2)
        {
            Model.Machine.SlotMachineBase.CurrentFreeSpins = 10;
            currentMachine.Setup(mathData, 2);
            EconomyManager.saveData.freeSpinMathModel = 2;
            Model.Machine.SlotMachineBase.Multiplier = 2;
        }
        else if(choice == 3)
        {
            Model.Machine.SlotMachineBase.CurrentFreeSpins = 20;
            currentMachine.Setup(mathData, 3);
            EconomyManager.saveData.freeSpinMathModel = 3;
            Model.Machine.SlotMachineBase.Multiplier = 1;
        }
    }
}
