/*
 * Runs an aiming turret that rotates its gun toward a detected target at a capped rate and fires a
 * BulletLauncher when the barrel is close enough. Without a target, the gun swings back to
 * upright. AttackIteration drives each shot: it locks the gun, waits, fires, waits again and
 * unlocks. gunLocked freezes the aim and blocks a new attack for that whole span. PrepareBullet
 * orients each launched object along the gun and hands rockets the current target.
 */
using System.Collections;
using UnityEngine;

public class LauncherTurret : EnemyBase
{
    [SerializeField] protected Transform gun;

    protected DetectorBase detector;
    protected Signal signal;
    protected BulletLauncher bulletLauncher;
    [SerializeField] protected float rotationSpeed = 60f;
    [SerializeField] protected float maxAttackAngle = 30f;

    protected bool gunLocked;

    void Awake()
    {
        detector = this.GetRequiredComponentInChildren<DetectorBase>();
        bulletLauncher = this.GetRequiredComponentInChildren<BulletLauncher>();
        signal = this.GetRequiredComponentInChildren<Signal>();
    }

    void Start()
    {
        detector.OnTargetDetected += OnTargetDetected;
        detector.OnTargetMissed += OnTargetMissed;
    }

    void FixedUpdate()
    {
        if (detector.detected)
        {
            // World-space vector from the gun to the target, reused for aiming and for the
            // firing-angle test.
            var targetDirection = detector.target.transform.position - gun.position;

            if(!gunLocked)
            {
                // With Vector3.forward as the view axis, this turns the gun in the XY plane so
                // that its local up axis, the barrel, points along targetDirection.
                var targetRotation = Quaternion.LookRotation(Vector3.forward, targetDirection);
                // Turns at most rotationSpeed degrees per second; for example, 60 over a 0.02 s
                // step gives 1.2 degrees.
                gun.rotation = Quaternion.RotateTowards(gun.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            }

            // Fires only within half the cone on each side of the barrel, e.g. 30 allows 15
            // degrees.
            // A locked gun is already in an attack, so no second one starts.
            if (!gunLocked && bulletLauncher.isReady && Vector2.Angle(targetDirection, gun.TransformDirection(Vector3.up)) < maxAttackAngle/2)
            {
                StartCoroutine("AttackIteration");
            }
        }
        else
        {
            // The return to upright does not check gunLocked, so it also runs during an attack.
            var targetRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);

            gun.rotation = Quaternion.RotateTowards(gun.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }

    void OnTargetDetected(GameObject o)
    {
        signal.Detection();
    }

    void OnTargetMissed(GameObject o)
    {
        signal.Miss();
    }

    protected void PrepareBullet(GameObject bullet)
    {
        // Only rockets get a target; any other launched object is just rotated to match the gun.
        var rocket = bullet.GetComponent<Rocket>();

        if(rocket != null)
        {
            rocket.SetTarget(detector.target.transform);
        }

        bullet.transform.rotation = gun.rotation;
    }

    protected IEnumerator AttackIteration()
    {
        gunLocked = true;

        WaitForSeconds wait = new WaitForSeconds(0.25f);

        yield return wait;

        // If the target was lost during the windup, the attack ends without firing and unlocks at
        // once.
        if (!detector.detected)
        {
            gunLocked = false;

            yield break;
        }

        // Launch can return null, and then no preparation is done.
        var bullet = bulletLauncher.Launch();

        if (bullet != null)
        {
            PrepareBullet(bullet);
        }

        yield return wait;

        gunLocked = false;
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
