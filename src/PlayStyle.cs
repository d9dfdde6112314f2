/// <summary>
/// Lists three play modes, once, loop and ping-pong, numbered 0 to 2.
/// </summary>
public enum PlayStyle
{
    Once,
    Loop,
    PingPong
}
