/*
 * A breakable box that becomes a mine when its BoxHealth dies: it disables its hitbox and calls
 * the MineBase Activate. When it detonates, it pushes nearby rigidbodies away, applies damage,
 * destroys itself and plays an explosion effect at its position.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(BoxHealth))]
public class ExplosionBox : MineBase
{
    [SerializeField]
    private Collider2D hitbox;

    [SerializeField]
    private LayerMask repulsionMask;

    [SerializeField]
    private float repulsionRadius = 5;

    [SerializeField]
    private float repulsionForce = 5;

    private BoxHealth boxHealth;

    protected override void Awake()
    {
        base.Awake();

        boxHealth = GetComponent<BoxHealth>();
        boxHealth.OnDie += OnDie;
    }

    private void OnDie()
    {
        hitbox.enabled = false;
        Activate();
    }

    protected override void OnDetonated()
    {
        ApplyForce();
        ApplyDamage();

        Destroy(gameObject);

        SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(transform.position);
    }

    private void ApplyForce()
    {
        var results = Physics2D.OverlapCircleAll(transform.position, repulsionRadius, repulsionMask);

        foreach (var r in results)
        {
            float dist = Vector3.Distance(transform.position, r.transform.position);

            // Force falls off linearly with distance. With repulsionForce 5 and radius 5, a body 2
            // units away gets 5 * (1 - 2/5) = 3.
            float f = repulsionForce * (1 - dist / repulsionRadius);
            if (r.attachedRigidbody != null)
                r.attachedRigidbody.AddForce(f * (r.transform.position - transform.position).normalized, ForceMode2D.Impulse);
        }
    }
}
