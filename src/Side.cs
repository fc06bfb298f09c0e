/// <summary>
/// A side, or None; None is last, so an unset field reads Up.
/// </summary>
public enum Side
{
    Up,
    Down,
    Left,
    Right,
    None
}
