/*
 * Small serializable value helpers: integer and float ranges that can give a random pick, and
 * conversions between the Side enum and unit direction vectors.
 */
using System;
using UnityEngine;

[Serializable]
public struct RangeInt
{
    public int start;
    public int end;
    public int size => end - start;

    /// <summary>
    /// Unity's integer Random.Range excludes end, so start 2 and end 5 gives 2, 3 or 4, although
    /// Contains(5) is true.
    /// </summary>
    public int randomValue => UnityEngine.Random.Range(start, end);

    public bool Contains(int value)
    {
        return start <= value && value <= end;
    }
}

[Serializable]
public struct RangeFloat
{
    public float start;
    public float end;
    public float size => end - start;

    /// <summary>
    /// The float overload of Random.Range can return end itself.
    /// </summary>
    public float randomValue => UnityEngine.Random.Range(start, end);
}

public class SideUtils
{
    public static Vector2 SideToVector2(Side side)
    {
        switch (side)
        {
            case Side.Up:
                return Vector2.up;
            case Side.Down:
                return Vector2.down;
            case Side.Left:
                return Vector2.left;
            case Side.Right:
                return Vector2.right;
            case Side.None:
                return Vector2.zero;
            default:
                // Any value outside the five handled members throws.
                throw new ArgumentOutOfRangeException(nameof(side), side, null);
        }
    }

    public static Vector2Int SideToVector2Int(Side side)
    {
        switch (side)
        {
            case Side.Up:
                return Vector2Int.up;
            case Side.Down:
                return Vector2Int.down;
            case Side.Left:
                return Vector2Int.left;
            case Side.Right:
                return Vector2Int.right;
            case Side.None:
                return Vector2Int.zero;
            default:
                throw new ArgumentOutOfRangeException(nameof(side), side, null);
        }
    }

    public static Side Vector2ToSide(Vector2 dir)
    {
        // Unity's Vector2 equality allows only a tiny error, so anything but an exact unit axis,
        // such as (0, 2) or (0.7, 0.7), returns None.
        if ((dir - Vector2.down) == Vector2.zero)
        {
            return Side.Down;
        }

        if ((dir - Vector2.up) == Vector2.zero)
        {
            return Side.Up;
        }

        if ((dir - Vector2.left) == Vector2.zero)
        {
            return Side.Left;
        }

        if ((dir - Vector2.right) == Vector2.zero)
        {
            return Side.Right;
        }

        return Side.None;
    }
}
