/*
 * Base for components that reverse an animation and delay deactivation.
 */
using UnityEngine;

public abstract class CrossHandler : MonoBehaviour
{
    public abstract void ReverseAnimation();

    public abstract void DelayForDeactive();
}
