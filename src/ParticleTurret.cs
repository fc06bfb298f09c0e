/*
 * Runs an aiming turret that fires a ParticleLauncher using the same aim, angle test and
 * lock-fire-unlock coroutine as the bullet turret, but per frame in Update. gunLocked has a second
 * use here: when the target is lost, the gun holds its aim for half the launcher's reloadTime.
 * UnlockGun then signals the miss and frees it. A new detection cancels that pending unlock. In
 * the no-target branch, the gun swings back to upright only while unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleTurret : MonoBehaviour
{
    [SerializeField] protected Transform gun;

    protected DetectorBase detector;
    protected Signal signal;

    protected ParticleLauncher particleLauncher;

    /// <summary>
    /// Serialized, so its starting value can be set in the editor.
    /// </summary>
    [SerializeField] protected bool gunLocked;

    [SerializeField] protected float rotationSpeed = 60f;
    [SerializeField] protected float maxAttackAngle = 30f;
    
    void Awake()
    {
        // The detector is read from this same object, not from the children.
        detector = GetComponent<DetectorBase>();
        particleLauncher = this.GetRequiredComponentInChildren<ParticleLauncher>();
        signal = this.GetRequiredComponentInChildren<Signal>();
    }

    void Start()
    {
        detector.OnTargetDetected += OnTargetDetected;
        detector.OnTargetMissed += OnTargetMissed;
    }

    void Update()
    {
        if (detector.detected)
        {
            var targetDirection = detector.target.transform.position - gun.position;

            if (!gunLocked)
            {
                var targetRotation = Quaternion.LookRotation(Vector3.forward, targetDirection);
                gun.rotation = Quaternion.RotateTowards(gun.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            }

            if (!gunLocked && particleLauncher.isReady && Vector2.Angle(targetDirection, gun.TransformDirection(Vector3.up)) < maxAttackAngle/2)
            {
                StartCoroutine("AttackIteration");
            }
        }
        else
        {
            // A gun still locked from a miss or an attack keeps its current aim.
            if (!gunLocked)
            {
                var targetRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);

                gun.rotation = Quaternion.RotateTowards(gun.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            }
        }
    }

    void OnTargetDetected(GameObject o)
    {
        signal.Detection();

        // Detection clears any hold at once and drops the pending UnlockGun.
        gunLocked = false;

        CancelInvoke("UnlockGun");
    }

    void OnTargetMissed(GameObject o)
    {
        gunLocked = true;

        // Example: a reloadTime of 2 holds the aim for 1 s. An attack running at that moment sees
        // no target after its wait and unlocks early.
        Invoke("UnlockGun", particleLauncher.reloadTime/2);
    }

    void UnlockGun()
    {
        signal.Miss();

        gunLocked = false;
    }

    protected IEnumerator AttackIteration()
    {
        gunLocked = true;

        WaitForSeconds wait = new WaitForSeconds(0.25f);

        yield return wait;

        // The shot is abandoned if the target left during the first 0.25 s.
        if(!detector.detected)
        {
            gunLocked = false;

            yield break;
        }

        particleLauncher.Launch();
   
        yield return wait;

        gunLocked = false;
    }
}
