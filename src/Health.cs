/*
 * Networked hit points: damage is applied only on the server. Reaching zero or below calls RpcDie,
 * which runs the Die hook and OnDie on clients and, on the server, destroys the object when
 * destoyOnDie is set.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Health : NetworkBehaviour
{
    [SerializeField]
    private int maxHealth = 100;

    [SerializeField]
    private bool destoyOnDie = true;

    public event System.Action OnDie = () => { };

    public int health { get; protected set; }

    private void Start()
    {
        health = maxHealth;
    }

    public virtual void ApplyDamage(int damage, DamageType damageType)
    {
        if (!isServer)
            return;

        health -= damage;

        if (health <= 0)
        {
            RpcDie();
        }
    }

    [ClientRpc]
    public void RpcDie()
    {
        Die();

        OnDie();

        if (!isServer)
            return;

        if (destoyOnDie)
            NetworkServer.Destroy(gameObject);
    }

    public virtual void Die()
    {

    }
}
