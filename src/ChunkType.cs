/// <summary>
/// The role of a level chunk; Generator assigns every value except Zero.
/// </summary>
public enum ChunkType
{
    Normal,
    Corridor,
    Landing,
    Zero,
    Entrance,
    Exit
}
