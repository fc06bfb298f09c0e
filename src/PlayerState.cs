/// <summary>
/// Player movement states; None is zero, so unset fields read None.
/// </summary>
public enum PlayerState
{
    None,
    Standing,
    Running,
    Falling,
    Jumping,
    WallJumping,
    SecondJumping,
    Sliding
}
