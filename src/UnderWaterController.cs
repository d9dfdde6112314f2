/*
 * Gives a machine sticky wilds tied to the free-spin round. ControllerInitialized attaches or
 * detaches the handlers. A free-spin start calls ShowStickyWild(2, false), and a free-spin end
 * calls HideStickyWild(-1).
 */
using UnityEngine;

public class UnderWaterController : Controller
{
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
}
