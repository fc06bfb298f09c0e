/*
 * Destroys its networked object after delay seconds on the server. If its flag is set, it is
 * destroyed earlier on the first collision or trigger contact.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class AutoDestroy : NetworkBehaviour {
	public float delay;
	public bool onCollisionEnter2D;
	public bool onTriggerEnter2D;

	[ServerCallback]
	private void Start () {
		if (!NetworkServer.active)
			return;
		
		// The coroutine is started by its name string, so the name must match DelayedDestroy.
		StartCoroutine("DelayedDestroy");
	}

	[ServerCallback]
	private void OnCollisionEnter2D (Collision2D other)
	{
		if (!NetworkServer.active)
			return;
	
		if (onCollisionEnter2D)
		{
			NetworkServer.Destroy(gameObject);
		}
	}

	[ServerCallback]
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!NetworkServer.active)
			return;
	
		if (onTriggerEnter2D)
		{
			NetworkServer.Destroy(gameObject);
		}
	}

	private IEnumerator DelayedDestroy()
	{
		yield return new WaitForSeconds(delay);
		NetworkServer.Destroy(gameObject);
	}
}
