using UnityEngine;

/// <summary>
/// Editor drawing helpers built on Gizmos. Arcs are drawn as 32 straight segments.
/// </summary>
public static class GizmosUtils
{
    private const int arcSegments = 32;

    /// <summary>
    /// A filled cube at fillAlpha with a wire outline at outlineAlpha, both in color.
    /// </summary>
    public static void DrawCubeWithOutline(Vector3 center, Vector3 size, Color color, float fillAlpha, float outlineAlpha)
    {
        color.a = fillAlpha;
        Gizmos.color = color;
        Gizmos.DrawCube(center, size);

        color.a = outlineAlpha;
        Gizmos.color = color;
        Gizmos.DrawWireCube(center, size);
    }

    /// <summary>
    /// Gizmos cannot draw text, so nothing is drawn here.
    /// </summary>
    public static void DrawText(GUISkin skin, string text, Vector3 position, Color color, int fontSize, float yOffset)
    {
    }

    /// <summary>
    /// The arc starts at from (scaled to radius) and turns by angle degrees around normal.
    /// </summary>
    public static void DrawWireArc(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius, Color color)
    {
        var points = GetArcPoints(center, normal, from, angle, radius);

        Gizmos.color = color;
        for (int i = 1; i < points.Length; i++)
        {
            Gizmos.DrawLine(points[i - 1], points[i]);
        }
    }

    /// <summary>
    /// Fills the same arc as DrawWireArc with lines from the centre.
    /// </summary>
    public static void DrawSolidArc(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius, Color color)
    {
        var points = GetArcPoints(center, normal, from, angle, radius);

        Gizmos.color = color;
        foreach (var point in points)
        {
            Gizmos.DrawLine(center, point);
        }
    }

    private static Vector3[] GetArcPoints(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius)
    {
        var points = new Vector3[arcSegments + 1];
        var direction = from.normalized * radius;

        for (int i = 0; i <= arcSegments; i++)
        {
            points[i] = center + Quaternion.AngleAxis(angle * i / arcSegments, normal) * direction;
        }

        return points;
    }
}
