/*
 * Passes physics contacts to a DamageDealer. Collisions, triggers and particle hits each forward
 * the touched Rigidbody2D only when their own flag is set and a rigidbody exists.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Collider2D))]
public class DamageArea : MonoBehaviour {
	public bool onCollisionEnter2D;
	public bool onTriggerEnter2D;
	public bool onParticleCollision;
	
	public DamageDealer damageDealer;

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (onCollisionEnter2D && other.rigidbody != null)
		{
			damageDealer.ApplyDamage(other.rigidbody);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (onTriggerEnter2D && other.attachedRigidbody != null)
		{
			damageDealer.ApplyDamage(other.attachedRigidbody);
		}
	}

	private void OnParticleCollision(GameObject other)
	{
		// Particle hits report only a GameObject, so the rigidbody is looked up on that object
		// itself.
		var rb = other.GetComponent<Rigidbody2D>();
		if (onParticleCollision && rb != null)
		{
			damageDealer.ApplyDamage(rb);
		}
	}
}
