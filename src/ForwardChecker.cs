/*
 * Each physics step, casts three parallel rays along the local right axis, spaced
 * verticalSeparation apart around offset, and reports which of them hit something in
 * collisionMask. top, center and bottom hold the three results, all and any combine them, and
 * distance holds the nearest hit. OnDrawGizmosSelected draws the same rays in the editor.
 */
using UnityEngine;

public partial class ForwardChecker : MonoBehaviour
{
    [SerializeField]
    private float rayLength;

    [SerializeField]
    private float verticalSeparation;

    [SerializeField]
    private LayerMask collisionMask;

    [SerializeField]
    private bool queriesStartInColliders;

    [SerializeField]
    private bool queriesHitTriggers;

    [SerializeField]
    private Vector2 offset;

    public bool top;

    public bool center;

    public bool bottom;

    public bool all
    {
        get
        {
            return top && bottom && center;
        }
    }

    public bool any
    {
        get
        {
            return top || bottom || center;
        }
    }

    public float RayLength
    {
        get
        {
            return rayLength;
        }
    }

    [HideInInspector]
    public float distance;

    private void FixedUpdate()
    {
        top = false;
        center = false;
        bottom = false;

        // The points are local, so the rays follow the object's position, rotation and scale. With
        // verticalSeparation 1, the top and bottom rays start 0.5 above and below offset.
        Vector3 start1 = transform.TransformPoint(new Vector2(0, verticalSeparation / 2) + offset);
        Vector3 start2 = transform.TransformPoint(offset);
        Vector3 start3 = transform.TransformPoint(new Vector2(0, -verticalSeparation / 2) + offset);

        // The global query flags are saved, replaced with this component's settings for the three
        // casts, and restored afterwards, so other physics queries keep their previous settings.
        bool queriesStartInColliders = Physics2D.queriesStartInColliders;
        bool queriesHitTriggers = Physics2D.queriesHitTriggers;

        Physics2D.queriesStartInColliders = this.queriesStartInColliders;
        Physics2D.queriesHitTriggers = this.queriesHitTriggers;

        var hit1 = Physics2D.Raycast(start1, transform.TransformVector(Vector2.right), rayLength, collisionMask);
        var hit2 = Physics2D.Raycast(start2, transform.TransformVector(Vector2.right), rayLength, collisionMask);
        var hit3 = Physics2D.Raycast(start3, transform.TransformVector(Vector2.right), rayLength, collisionMask);

        Physics2D.queriesStartInColliders = queriesStartInColliders;
        Physics2D.queriesHitTriggers = queriesHitTriggers;

        top = hit1;
        center = hit2;
        bottom = hit3;

        // distance stays at float.MaxValue when no ray hits. For hits at 0.4, none and 0.7,
        // distance ends at 0.4.
        distance = float.MaxValue;

        if(top && distance > hit1.distance)
        {
            distance = hit1.distance;
        }

        if(center && distance > hit2.distance)
        {
            distance = hit2.distance;
        }

        if(hit3 && distance > hit3.distance)
        {
            distance = hit3.distance;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Vector3 start1 = transform.TransformPoint(new Vector2(0, verticalSeparation / 2) + offset);
        Vector3 start2 = transform.TransformPoint(offset);
        Vector3 start3 = transform.TransformPoint(new Vector2(0, -verticalSeparation / 2) + offset);

        Gizmos.color = Color.red;
        Gizmos.DrawRay(start1, transform.TransformVector(Vector2.right) * rayLength);
        Gizmos.DrawRay(start2, transform.TransformVector(Vector2.right) * rayLength);
        Gizmos.DrawRay(start3, transform.TransformVector(Vector2.right) * rayLength);
    }
}
