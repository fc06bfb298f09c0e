/*
 * Runs a ground-walking enemy that patrols left and right, turns at walls and deep ledges, hops
 * over low steps, and keeps jumping while a target is in its field. Awake caches the child
 * sensors, and Start routes detector events to the signal. FixedUpdate then works through four
 * steps in a fixed order each physics step: obstacle jump, turn, walk, target jump. Facing is the
 * sign of localScale.x, which Flip negates. That sign mirrors the jump velocity, the walk speed
 * and, through TransformVector and TransformPoint, every raycast. canJump gates target jumps until
 * ResetJump runs jumpReloadTime seconds after the latest jump.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Frog : EnemyBase
{
    /// <summary>
    /// Seconds from the latest jump until ResetJump sets canJump again.
    /// </summary>
    public float jumpReloadTime = 3f;
    public float moveVelocity = 3f;
    /// <summary>
    /// Assigned directly as the velocity on a jump, with x multiplied by localScale.x so it follows
    /// the facing.
    /// </summary>
    public Vector2 jumpForce;

    /// <summary>
    /// Local-space start of the ledge ray, so it moves to the other side when the frog flips.
    /// </summary>
    public Vector2 fallOffset;
    public float fallDistance;
    public float jumpForwardDistance;
    public float jumpUppDistance;
    /// <summary>
    /// The new modifier hides an inherited member of the same name, and every raycast in this class
    /// uses this field.
    /// </summary>
    public new LayerMask layerMask;

    Rigidbody2D rigidbody2D;
    FieldDetector fieldDetector;
    FrogParticles frogParticles;

    ForwardChecker forwardChecker;
    BottomChecker horizontalChecker;

    Signal signal;

    /// <summary>
    /// Only the target jump checks this flag; the obstacle jump in FixedUpdate does not.
    /// </summary>
    bool canJump = true;

    /// <summary>
    /// SmoothDamp's running state, carried between calls to CalculateVelocity.
    /// </summary>
    float velocityXSmoothing;
    float accelerationTime = 0.2f;

    void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        fieldDetector = this.GetRequiredComponentInChildren<FieldDetector>();
        frogParticles = this.GetRequiredComponentInChildren<FrogParticles>();
        forwardChecker = this.GetRequiredComponentInChildren<ForwardChecker>();
        horizontalChecker = this.GetRequiredComponentInChildren<BottomChecker>();
        signal = this.GetRequiredComponentInChildren<Signal>();
    }

    void Start()
    {
        fieldDetector.OnTargetDetected += OnTargetDetected;
        fieldDetector.OnTargetMissed += OnTargetMissed;
    }

    void FixedUpdate()
    {
        //CHECK OBSTACLE IN FRONT
        if (horizontalChecker.all && CheckJump())
        {
            Jump();
        }

        //CHECK BARRIERS
        if (forwardChecker.any && horizontalChecker.any)
        {
            Flip();
        }
        else if (horizontalChecker.left && !horizontalChecker.all)
        {
            if (!CheckFall())
            {
                Flip();
            }
        }

        //MOVE IF CAN STAND
        if (horizontalChecker.any)
        {
            SetHorizontalVelocity(CalculateVelocity());
        }

        if (fieldDetector.detected && canJump)
        {
            Jump();
        }
    }

    public void OnTargetDetected(GameObject target)
    {
        signal.Detection();
    }

    public void OnTargetMissed(GameObject target)
    {
        signal.Miss(3f);
    }

    void Jump()
    {
        canJump = false;

        rigidbody2D.velocity = new Vector2(jumpForce.x * transform.localScale.x, jumpForce.y);
        frogParticles.PlayTrailSmoke();

        if (horizontalChecker.all)
        {
            frogParticles.PlayGroundSmoke();
        }

        // Cancelling first keeps a single pending ResetJump, so the reload always counts from the
        // most recent jump.
        CancelInvoke("ResetJump");
        Invoke("ResetJump", jumpReloadTime);
    }

    void ResetJump()
    {
        canJump = true;
    }

    bool CheckJump()
    {
        // The three rays ask whether a blocker lies ahead within jumpForwardDistance while the
        // space above and diagonally ahead is clear.
        var forwardRay = Physics2D.Raycast(transform.position, transform.TransformVector(Vector2.right), jumpForwardDistance, layerMask);

        if (forwardRay)
        {
            var uppRay = Physics2D.Raycast(transform.position, transform.TransformVector(Vector2.up), jumpUppDistance, layerMask);

            if (!uppRay)
            {
                var offset = new Vector2(jumpForwardDistance, jumpUppDistance);
                // Example: forward 3 and up 4 give hyp 5 and a normalized direction of (0.6, 0.8),
                // so the diagonal ray reaches the corner of that box.
                var hyp = Mathf.Sqrt(Mathf.Pow(jumpForwardDistance, 2) + Mathf.Pow(jumpUppDistance, 2));

                var diagonalRay = Physics2D.Raycast(transform.position, transform.TransformVector(offset.normalized), hyp, layerMask);

                // A hit on the diagonal means the obstacle is too tall to clear.
                return !diagonalRay;
            }
        }

        return false;
    }

    bool CheckFall()
    {
        // True when ground lies within fallDistance below the ledge point; false means a drop deep
        // enough to turn around.
        return Physics2D.Raycast(transform.TransformPoint(fallOffset), transform.TransformVector(Vector2.down), fallDistance, layerMask);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        //Down
        Gizmos.DrawRay(transform.TransformPoint(fallOffset), transform.TransformVector(Vector2.down) * fallDistance);

        //Forward
        Gizmos.DrawRay(transform.position, transform.TransformVector(Vector2.right) * jumpForwardDistance);
        Gizmos.DrawRay(transform.position, transform.TransformVector(Vector2.up) * jumpUppDistance);

        var offset = new Vector2(jumpForwardDistance, jumpUppDistance);
        var hyp = Mathf.Sqrt(Mathf.Pow(jumpForwardDistance, 2) + Mathf.Pow(jumpUppDistance, 2));

        Gizmos.DrawRay(transform.position, transform.TransformVector(offset.normalized) * hyp);
    }

    void Flip()
    {
        var scale = transform.localScale;

        scale.x *= -1;

        transform.localScale = scale;
    }

    void SetHorizontalVelocity(float x)
    {
        var velocity = rigidbody2D.velocity;

        velocity.x = x;

        rigidbody2D.velocity = velocity;
    }

    float CalculateVelocity()
    {
        // Example: localScale.x of -1 and moveVelocity 3 give a target of -3. A scale of magnitude
        // 2 would double it.
        var x = transform.localScale.x * moveVelocity;

        return Mathf.SmoothDamp(rigidbody2D.velocity.x, x, ref velocityXSmoothing, accelerationTime);
    }

    #region UNetVersion
    void UNetVersion()
    {
    }

    public override bool OnSerialize(UnityEngine.Networking.NetworkWriter writer, bool forceAll)
    {
        return base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(UnityEngine.Networking.NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
    #endregion UNetVersion
}
