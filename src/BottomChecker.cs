/*
 * Checks for ground under the object on every physics step by casting three downward rays against
 * collisionMask. The rays start left of, at and right of an offset point, horizontalSeparation
 * apart in local space. It publishes which rays hit, the all and any summaries, and the nearest
 * hit distance for other code to read. When the object is selected, the editor draws the same rays
 * in red.
 */
using UnityEngine;

public partial class BottomChecker : MonoBehaviour
{
    [SerializeField] private float rayLength;
    [SerializeField] private float horizontalSeparation;
    [SerializeField] private LayerMask collisionMask;
    [SerializeField] private Vector2 offset;

    [HideInInspector] public float distance;

    public bool right;
    public bool left;
    public bool center;
    
    public bool all
    {
        get { return right && left && center; }
    }

    public bool any
    {
        get { return right || left || center; }
    }

    public float RayLength
    {
        get { return rayLength; }
    }

    private void FixedUpdate()
    {
        right = left = center = false;

        
        // Start points go through the transform, so its rotation and scale move them, and the ray
        // direction follows its rotation. With separation 1 and offset (0,-0.5), the rays start at
        // local (-0.5,-0.5), (0,-0.5) and (0.5,-0.5).
        Vector3 leftPos = transform.TransformPoint(new Vector2(-horizontalSeparation / 2f, 0f) + offset);
        Vector3 centerPos = transform.TransformPoint(offset);
        Vector3 rightPos = transform.TransformPoint(new Vector2(horizontalSeparation / 2f, 0f) + offset);

        var l = Physics2D.Raycast(leftPos, transform.TransformVector(Vector2.down), rayLength, collisionMask);
        var c = Physics2D.Raycast(centerPos, transform.TransformVector(Vector2.down), rayLength, collisionMask);
        var r = Physics2D.Raycast(rightPos, transform.TransformVector(Vector2.down), rayLength, collisionMask);
        
        // A RaycastHit2D converts to true only when the ray hit a collider.
        left = l;
        center = c;
        right = r;

        // distance stays float.MaxValue when no ray hits. Otherwise it is the shortest hit, so
        // hits at 0.3 and 0.2 give 0.2.
        distance = float.MaxValue;
        
        if (left)
        {
            if(distance > l.distance)
                distance = l.distance;
        }

        if (center)
        {
            if(distance > c.distance)
                distance = c.distance;
        }

        if (right)
        {
            if(distance > r.distance)
                distance = r.distance;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Vector3 leftPos = transform.TransformPoint(new Vector2(-horizontalSeparation / 2f, 0f) + offset);
        Vector3 centerPos = transform.TransformPoint(offset);
        Vector3 rightPos = transform.TransformPoint(new Vector2(horizontalSeparation / 2f, 0f) + offset);

        Gizmos.color = Color.red;
        
        Gizmos.DrawRay(leftPos, transform.TransformVector(Vector2.down) * rayLength);
        Gizmos.DrawRay(centerPos, transform.TransformVector(Vector2.down) * rayLength);
        Gizmos.DrawRay(rightPos, transform.TransformVector(Vector2.down) * rayLength);
    }
}
