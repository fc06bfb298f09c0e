/*
 * Homing rocket. It arms after combatDelay and steers toward its target on each physics step. It
 * explodes when its detector reports a target while armed, or when autoExplosionTime runs out. An
 * explosion damages everything in explodeRadius with a clear line of sight and then destroys the
 * rocket. OnDestroy then stops the trail and plays a scene explosion. The trail is parented under
 * Root, not the rocket, and is moved to the rocket's position on each step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleDetector))]
[RequireComponent(typeof(DamageDealer))]
public class Rocket : HomingBullet
{
    [SerializeField] private float speed = 5f;
    [SerializeField] private float rotatingSpeed = 200f;

    [SerializeField] private float autoExplosionTime = 5f;
    [SerializeField] private float explodeRadius = 3f;
    [SerializeField] private float combatDelay = 0.25f;

    [SerializeField] private LayerMask explosionMask;
    [SerializeField] private LayerMask obstacleMask;
    [SerializeField] private ParticleSystem trailParticlePfb;

    private bool isCombat;
    private ParticleSystem trainParticle;

    private Rigidbody2D rigidbody2D;

    private DetectorBase detector;
    private DamageDealer damageDealer;

    private void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        damageDealer = GetComponent<DamageDealer>();
        detector = this.GetRequiredComponentInChildren<DetectorBase>();
    }

    private void Start()
    {
        detector.OnTargetDetected += OnTargetDetected;
        trainParticle = Instantiate(trailParticlePfb, transform.position, transform.rotation, Root.transform);
        
        // Both coroutines are started by name with one argument, which fills their single float
        // parameter.
        StartCoroutine("DelayedDetonate", autoExplosionTime);
        StartCoroutine("Combat", combatDelay);
    }

    void FixedUpdate()
    {
        
        trainParticle.transform.position = transform.position;

        
        // Without a target, the spin is zeroed and velocity is left as it is, so the rocket keeps
        // its heading.
        if (target == null)
        {
            rigidbody2D.angularVelocity = 0;
            return;
        }


        var direction = (Vector2) (transform.position - target.position);
        direction.Normalize();
        
        // The cross product's z gives the turn direction and strength. A target directly to the
        // right gives direction (-1,0), z -1 and angularVelocity -200, a clockwise turn toward it.
        float rotateAmount = Vector3.Cross(direction, transform.up).z;
        rigidbody2D.angularVelocity = rotatingSpeed * rotateAmount;
        // Velocity always points along the nose, so the rocket flies where it faces.
        rigidbody2D.velocity = transform.up * speed;

    }

    void OnTargetDetected(GameObject o)
    {
        if (isCombat)
        {
            Detonate();
        }
    }

    private IEnumerator Combat(float delay)
    {
        yield return new WaitForSeconds(delay);

        isCombat = true;
    }

    void Detonate()
    {
        var cols =
            Physics2D.OverlapCircleAll(transform.position, explodeRadius, explosionMask);

        foreach (var col in cols)
        {
            var dir = col.transform.position - transform.position;
            var dist = Vector3.Distance(transform.position, col.transform.position);


            // The ray stops at the collider's centre distance, so only obstacles between the
            // rocket and that centre spare a target.
            if (Physics2D.Raycast(transform.position, dir, dist, obstacleMask) == false)
            {
                damageDealer.ApplyDamage(col.attachedRigidbody);
            }
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        trainParticle.Stop();
        SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(transform.position);
    }

    private IEnumerator DelayedDetonate(float delay)
    {
        yield return new WaitForSeconds(delay);

        Detonate();
    }
}
