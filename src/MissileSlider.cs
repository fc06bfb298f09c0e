/*
 * Runs a patrolling enemy that walks back and forth, turning at walls and edges, and stops to fire
 * a homing rocket when a target is in its field. FixedUpdate decides whether to turn and walk,
 * then starts AttackIteration when the launcher is ready. The coroutine disables the GravityPillow
 * and movement, waits 0.5 s, and fires only if a target is still known. It then waits 1 s and
 * restores both. The target field is set and cleared by the detector events and checked after the
 * windup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(MissileSliderParticles))]
[RequireComponent(typeof(GravityPillow))]
public class MissileSlider : EnemyBase
{
    public float moveVelocity = 3f;

    Rigidbody2D rigidbody2D;
    FieldDetector fieldDetector;
    Signal signal;
    BulletLauncher bulletLauncher;
    GravityPillow gravityPillow;
    MissileSliderParticles missileSliderParticles;
    ForwardChecker forwardChecker;
    BottomChecker horizontalChecker;

    /// <summary>
    /// Set on detection and cleared on miss; the attack reads it only to decide whether to abort.
    /// </summary>
    Transform target;

    float velocityXSmoothing;
    float accelerationTime = 0.2f;

    /// <summary>
    /// False for the whole attack; it stops velocity updates and prevents a second attack from
    /// starting.
    /// </summary>
    bool canMove = true;

    void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        gravityPillow = GetComponent<GravityPillow>();
        missileSliderParticles = GetComponent<MissileSliderParticles>();
        fieldDetector = this.GetRequiredComponentInChildren<FieldDetector>();
        forwardChecker = this.GetRequiredComponentInChildren<ForwardChecker>();
        horizontalChecker = this.GetRequiredComponentInChildren<BottomChecker>();
        signal = this.GetRequiredComponentInChildren<Signal>();
        bulletLauncher = this.GetRequiredComponentInChildren<BulletLauncher>();
    }

    void Start()
    {
        fieldDetector.OnTargetDetected += OnTargetDetected;
        fieldDetector.OnTargetMissed += OnTargetMissed;
    }

    void FixedUpdate()
    {
        //MOVE
        if ((forwardChecker.any && horizontalChecker.any) || (horizontalChecker.left && !horizontalChecker.all))
        {
            //TURN
            Flip();
        }

        //MOVE IF CAN STAND
        if (horizontalChecker.any && canMove)
        {
            // While canMove is false, no new x velocity is set, so the body keeps its current one
            // unless other forces change it.
            SetHorizontalVelocity(CalculateVelocity());
        }

        // canMove is false for a whole attack, so no second one starts.
        if (fieldDetector.detected && bulletLauncher.isReady && canMove)
        {
            StartCoroutine("AttackIteration");
        }
    }

    public IEnumerator AttackIteration()
    {
        // Both exit paths below re-enable the pillow and movement, so each attack restores this
        // state.
        gravityPillow.enabled = false;
        canMove = false;

        yield return new WaitForSeconds(0.5f);

        // A miss during the 0.5 s windup cancels the shot.
        if (target == null)
        {
            gravityPillow.enabled = true;
            canMove = true;

            yield break;
        }

        var bullet = bulletLauncher.Launch();

        if (bullet != null)
        {
            var rocket = bullet.GetComponent<Rocket>();

            if (rocket != null)
            {
                // The rocket is aimed at the detector's current target, not at the stored target
                // field.
                rocket.SetTarget(fieldDetector.target.transform);
                // Ground smoke plays only when the launched object is a rocket.
                missileSliderParticles.PlayGroundSmoke();
            }
        }

        // The enemy stays stopped for 1 s after firing before it moves again.
        yield return new WaitForSeconds(1f);

        gravityPillow.enabled = true;
        canMove = true;
    }

    public void OnTargetDetected(GameObject o)
    {
        signal.Detection();
        target = o.transform;
    }

    public void OnTargetMissed(GameObject o)
    {
        signal.Miss();
        target = null;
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
