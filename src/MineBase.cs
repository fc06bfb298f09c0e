/*
 * Base for mines that detonate once. Activate schedules detonation after explodeDelay seconds, and
 * Deactivate cancels a pending one. The first ActivateImmidiatly call runs OnDetonated, and later
 * calls do nothing. ApplyDamage hits each explosionMask collider within explodeRadius that has no
 * obstacleMask collider on the straight line to it.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(DamageDealer))]
public abstract class MineBase : EnemyBase
{
    [SerializeField] public LayerMask explosionMask;
    [SerializeField] public LayerMask obstacleMask;

    [SerializeField] protected float explodeRadius = 3f;
    [SerializeField] protected float explodeDelay = 1f;

    private DamageDealer damageDealer;

    public void SetTimer(float time)
    {
        explodeDelay = time;
    }

    protected virtual void Awake()
    {
        damageDealer = GetComponent<DamageDealer>();
    }

    public bool isDetonated { get; private set; }

    public void ActivateImmidiatly()
    {
        if (!isDetonated)
        {
            OnDetonated();
        }
        isDetonated = true;
    }
    
    public void Activate()
    {
        // Invoke finds the method by its name string. Two Activate calls schedule two calls, but
        // isDetonated allows only one detonation.
        Invoke("ActivateImmidiatly", explodeDelay);
    }

    public virtual void Deactivate()
    {
        CancelInvoke("ActivateImmidiatly");
    }

    protected void ApplyDamage()
    {
        var cols = Physics2D.OverlapCircleAll(transform.position, explodeRadius, explosionMask);

        foreach (var col in cols)
        {
            var dir = col.transform.position - transform.position;
            var dist = Vector3.Distance(transform.position, col.transform.position);


            if (Physics2D.Raycast(transform.position, dir, dist, obstacleMask) == false)
            {
                damageDealer.ApplyDamage(col.attachedRigidbody);
            }
        }
    }

    protected abstract void OnDetonated();
}
