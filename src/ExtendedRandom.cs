using UnityEngine;

/// <summary>
/// Draws from UnityEngine.Random, so a seed repeats what is drawn.
/// </summary>
public static class ExtendedRandom
{
    /// <summary>
    /// Like Random.Range, max excluded, but min == max gives min.
    /// </summary>
    public static int Range(int min, int max)
    {
        return min == max ? min : Random.Range(min, max);
    }

    /// <summary>
    /// A random cell inside rect.
    /// </summary>
    public static Vector2Int RandomPositionsInRect(this RectInt rect)
    {
        return new Vector2Int(Range(rect.xMin, rect.xMax), Range(rect.yMin, rect.yMax));
    }
}
