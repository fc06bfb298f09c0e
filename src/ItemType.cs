/// <summary>
/// Kinds of item: throwable, bomb, mine or shield; Throwable is default.
/// </summary>
public enum ItemType
{
    Throwable,
    Bomb,
    Mine,
    Shield
}
