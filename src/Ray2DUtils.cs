using UnityEngine;

public static class Ray2DUtils
{
    /// <summary>
    /// Ęîíóń, ńîńňî˙ůčé čç íĺńęîëüęčő ëó÷ĺé
    /// </summary>
    /// <param name="origin">Ňî÷ęŕ đŕńďîëîćĺíč˙ čńňî÷íčęŕ ëó÷ĺé</param>
    /// <param name="direction">Íŕďđŕâëĺíčĺ ëó÷ĺé</param>
    /// <param name="angle">Óăîë îňęđűňč˙ ëó÷ĺé</param>
    /// <param name="distance">Äčńňŕíö˙ ëó÷ĺé</param>
    /// <param name="layerMask">Ěŕńęŕ ńëîĺâ</param>
    public static bool ConeRaycast( Vector2 origin, Vector2 direction, float angle, float distance, int layerMask )
    {
        // Only the one collider OverlapCircle returns is tested. Other colliders in the circle are
        // not considered.
        Collider2D target = Physics2D.OverlapCircle(origin, distance, layerMask);
        if (target)
        {
            Vector2 newDirection = (Vector2)target.transform.position - origin;
            // angle is the full cone width, so 90 accepts targets up to 45 degrees either side of
            // direction.
            if (Vector2.Angle(newDirection, direction) < angle / 2)
            {
                // This is true if the ray hits any collider on layerMask within distance, not only
                // the target.
                return Physics2D.Raycast(origin, newDirection, distance, layerMask);
            }
        }
        return false;
    }
}
