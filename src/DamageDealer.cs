/*
 * Applies damage on the server. It finds a Health on the given rigidbody's object, raises
 * OnDamageApplied, plays the optional particle, and then passes the configured damage and type to
 * Health.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class DamageDealer : NetworkBehaviour {
	[SerializeField] private int damage;

	[SerializeField] private DamageType damageType;

	[SerializeField] private ParticleSystem damageParticle;

	public event Action OnDamageApplied = () => { };
	
	private void Start () 
	{
		
	}


	[ServerCallback]
	public void ApplyDamage (Rigidbody2D rb)
	{
		if (!NetworkServer.active)
			return;
		
		if (rb == null)
			return;

		var health = rb.GetComponent<Health>();

		if (health == null)
			return;
		
		OnDamageApplied();
		
		if (damageParticle != null)
		{
			damageParticle.Play();
		}

        health.ApplyDamage(damage, damageType);
    }
}
