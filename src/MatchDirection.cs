/// <summary>
/// Lists four match directions, numbered 0 to 3 in declaration order.
/// </summary>
public enum MatchDirection
{
    Left,
    Right,
    Both,
    Consecutive
}
