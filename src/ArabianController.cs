/*
 * Adds expanding-wild effects and a free-spin extension to the shared Controller behaviour. While
 * the controller is active, each single-reel stop passes its event argument, cast to int, to
 * ShowExpandingWild, and every spin start calls HideExpandingWild(-1). During free spins, a
 * winning spin adds one spin to the round before the base stop handling runs.
 */
using Network.Data;

public class ArabianController : Controller
{
    public override void ControllerInitialized(bool initialized)
    {
        if (initialized)
        {
            EventManager.SingleReelStoppedEvent += HandleSingleReelStoppedEvent;
            EventManager.StartSpinEvent += HandleStartSpinEvent;
        }
        else
        {
            EventManager.SingleReelStoppedEvent -= HandleSingleReelStoppedEvent;
            EventManager.StartSpinEvent -= HandleStartSpinEvent;
        }
    }

    void HandleSingleReelStoppedEvent(object args)
    {
        pool.ShowExpandingWild((int)args);
    }

    void HandleStartSpinEvent()
    {
        pool.HideExpandingWild(-1);
    }

    public override void ReelSpinningStopped()
    {
        if (GameStates == GameStatesTypes.FreeSpin)
        {
            if (Model.Machine.SlotMachineBase.winnedCoins > 0)
            {
                // Both freeSpinCount and CurrentFreeSpins go up so they stay in step. Because this
                // runs before base.ReelSpinningStopped, the base handling already sees the
                // extended count.
                Model.Machine.SlotMachineBase.freeSpinCount ++;
                Model.Machine.SlotMachineBase.CurrentFreeSpins ++;
            }
        }
        base.ReelSpinningStopped ();
    }

    protected override void PlayReelSound()
    {
        Audiomanager.Audio.PlaySfx(SFX.ReelSpinning);
    }
}
