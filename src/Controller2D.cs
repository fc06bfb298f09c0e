/*
 * Casts short rays from the edges of a box collider on each physics step to record which sides of
 * the body touch geometry on collisionMask, while the Rigidbody2D does the actual moving. Awake
 * caches the components and works out how many rays fit along each edge. FixedUpdate then clears
 * the flags, rebuilds the corner origins from the current bounds, and runs the horizontal sweep
 * followed by the vertical sweep, using the velocity scaled to one step. Results sit in the public
 * collisions struct, which Player reads; its faceDir also decides which side the wall rays probe.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public partial class Controller2D : MonoBehaviour {

    public LayerMask collisionMask;
    public float skinWidth = 0.015f;
    /// <summary>
    /// Contact flags are rewritten on every FixedUpdate; faceDir is kept between steps.
    /// </summary>
    public CollisionInfo collisions;

    int horizontalRayCount;
    int verticalRayCount;

    float horizontalRaySpacing;
    float verticalRaySpacing;
    /// <summary>
    /// Target gap in world units between neighbouring rays, used to choose the ray counts.
    /// </summary>
    float dstBetweenRays = .25f;

    BoxCollider2D collider;
    Rigidbody2D rigidbody;
    RaycastOrigins raycastOrigins;

    private void Awake()
    {
        collider = GetComponent<BoxCollider2D>();
        rigidbody = GetComponent<Rigidbody2D>();
        // Faces right until the first horizontal move, so the wall rays have a side from the start.
        collisions.faceDir = 1;
        // Runs only once, so the ray counts fit the collider size at wake-up.
        CalculateRaySpacing ();
    }
    
    void FixedUpdate() {

        // Flags are cleared first, so a side counts as touching only if a ray hits during this
        // step.
        collisions.Reset ();
        UpdateRaycastOrigins ();
        HorizontalCollisions (rigidbody.velocity * Time.fixedDeltaTime);
        VerticalCollisions (rigidbody.velocity * Time.fixedDeltaTime);

        if (Mathf.Abs(rigidbody.velocity.x) > .025f) {
            collisions.faceDir = (int)Mathf.Sign(rigidbody.velocity.x);
        }
    }

    void UpdateRaycastOrigins() {
        Bounds bounds = collider.bounds;
        // Expand changes the total size, so -2 × skinWidth pulls each edge in by one skinWidth,
        // and the rays start just inside the collider.
        bounds.Expand (skinWidth * -2);

        raycastOrigins.bottomLeft = new Vector2 (bounds.min.x, bounds.min.y);
        raycastOrigins.bottomRight = new Vector2 (bounds.max.x, bounds.min.y);
        raycastOrigins.topLeft = new Vector2 (bounds.min.x, bounds.max.y);
        raycastOrigins.topRight = new Vector2 (bounds.max.x, bounds.max.y);
    }

    /// <summary>
    /// Example: a shrunk width of 1.0 gives RoundToInt(1.0 / 0.25) = 4 vertical rays, spaced 1.0 /
    /// 3 ≈ 0.333 apart, so the first and last rays sit on the corners.
    /// </summary>
    void CalculateRaySpacing() {
        Bounds bounds = collider.bounds;
        bounds.Expand (skinWidth * -2);

        float boundsWidth = bounds.size.x;
        float boundsHeight = bounds.size.y;

        horizontalRayCount = Mathf.RoundToInt (boundsHeight / dstBetweenRays);
        verticalRayCount = Mathf.RoundToInt (boundsWidth / dstBetweenRays);

        horizontalRaySpacing = bounds.size.y / (horizontalRayCount -1);
        verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
    }

    void HorizontalCollisions(Vector2 velocity) {
        // The side comes from the stored facing rather than the velocity, so a stationary body
        // still probes the wall it last faced.
        float directionX = collisions.faceDir;
        // The ray starts skinWidth inside the body, so a length of 2 × skinWidth reaches exactly
        // one skinWidth beyond the edge.
        float rayLength = skinWidth * 2;

        for (int i = 0; i < horizontalRayCount; i++) {
            Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
            rayOrigin += Vector2.up * (horizontalRaySpacing * i);
            RaycastHit2D hit = Physics2D.Raycast (rayOrigin, Vector2.right * directionX, rayLength, collisionMask);

            Debug.DrawRay(rayOrigin, Vector2.right * directionX * rayLength, Color.red);

            if (hit) {
                velocity.x = (hit.distance - skinWidth) * directionX;
                // Later rays are shortened to the nearest hit, so only a closer surface can
                // register after that.
                rayLength = hit.distance;

                collisions.left = directionX == -1;
                collisions.right = directionX == 1;
            }
        }
    }

    void VerticalCollisions(Vector2 velocity) {
        // A velocity y of zero counts as downward, so a body at rest keeps probing the ground.
        float directionY = (velocity.y > 0)? 1 : -1;
		float rayLength = skinWidth * 2;

        for (int i = 0; i < verticalRayCount; i++) {
            Vector2 rayOrigin = (directionY == -1)? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
            // Shifting each origin by this step's x displacement tests the floor or ceiling where
            // the body will be horizontally.
            rayOrigin += Vector2.right * (verticalRaySpacing * i + velocity.x);
            RaycastHit2D hit = Physics2D.Raycast (rayOrigin, Vector2.up * directionY, rayLength, collisionMask);

            Debug.DrawRay(rayOrigin, Vector2.up * directionY * rayLength, Color.red);

            if (hit) {
                velocity.y = (hit.distance - skinWidth) * directionY;
				rayLength = hit.distance;

				collisions.below = directionY == -1;
                collisions.above = directionY == 1;
            }
        }
    }


    struct RaycastOrigins {
        public Vector2 topLeft, topRight;
        public Vector2 bottomLeft, bottomRight;
    }

    /// <summary>
    /// Reset clears only the four contact flags and leaves faceDir alone, so the facing survives
    /// across steps.
    /// </summary>
    [System.Serializable]
    public struct CollisionInfo {
        public bool above, below;
        public bool left, right;

        public int faceDir;

        public void Reset() {
            above = below = false;
            left = right = false;
        }
    }

}
