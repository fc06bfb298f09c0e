using UnityEngine;

public static class RectIntExtension
{
    /// <summary>
    /// Grows the rect by size on every side.
    /// </summary>
    public static RectInt Expand(this RectInt rect, int size)
    {
        return new RectInt(rect.xMin - size, rect.yMin - size, rect.width + size * 2, rect.height + size * 2);
    }

    /// <summary>
    /// The overlapping part of both rects.
    /// </summary>
    public static RectInt Intersect(this RectInt rect, RectInt other)
    {
        var min = new Vector2Int(Mathf.Max(rect.xMin, other.xMin), Mathf.Max(rect.yMin, other.yMin));
        var max = new Vector2Int(Mathf.Min(rect.xMax, other.xMax), Mathf.Min(rect.yMax, other.yMax));
        return new RectInt(min, max - min);
    }

    /// <summary>
    /// The closest pair of cells, the first in rect and the second in other. Where the rects share
    /// columns or rows, both cells take the same x or y.
    /// </summary>
    public static Vector2Int[] FindClosestPoints(this RectInt rect, RectInt other)
    {
        var a = new Vector2Int(Mathf.Clamp(other.xMin, rect.xMin, rect.xMax - 1),
            Mathf.Clamp(other.yMin, rect.yMin, rect.yMax - 1));
        var b = new Vector2Int(Mathf.Clamp(a.x, other.xMin, other.xMax - 1), Mathf.Clamp(a.y, other.yMin, other.yMax - 1));
        return new[] {a, b};
    }

    /// <summary>
    /// The rect whose cells span both points, both included. The rect it is called on is not used.
    /// Example: (3,1) and (1,2) give x 1, y 1, width 3, height 2.
    /// </summary>
    public static RectInt CaclulateRectFromPoints(this RectInt rect, Vector2Int a, Vector2Int b)
    {
        var min = new Vector2Int(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
        return new RectInt(min, new Vector2Int(Mathf.Abs(a.x - b.x) + 1, Mathf.Abs(a.y - b.y) + 1));
    }
}
