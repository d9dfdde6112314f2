/// <summary>
/// Lists spin states, with None at 0, so None is the default value.
/// </summary>
public enum SpinStatesTypes
{
    None,
    Idle,
    Spinning,
    SpinStopped,
    AutoSpinning,
    DisplayingPaylines
}
