/*
 * Networked enemy base. It raises OnStateChanged only when the state really changes, mirrors the
 * object by negating x scale, and tracks whether a collider tagged Player is touching it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public abstract class EnemyBase : NetworkBehaviour {
	protected bool playerHere;

	public EnemyState currentState { get; protected set; }

	public event Action<EnemyState> OnStateChanged = state => {};

	protected bool canFlip = true;

	protected void SetState(EnemyState state)
	{
		if (currentState == state)
			return;

		currentState = state;
		OnStateChanged(state);
	}

	protected void Flip()
	{
		FlipImmideatly();
	}

	protected void FlipImmideatly()
	{
		var scale = transform.localScale;
		// Negating x scale mirrors the object and all of its children, so 1.5 becomes -1.5.
		scale.x *= -1;
		transform.localScale = scale;
	}

	private IEnumerator FlipReset()
	{
		yield return new WaitForSeconds(0.5f);
		canFlip = true;
	}


	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			playerHere = true;
		}
	}

	private void OnCollisionExit2D(Collision2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			playerHere = false;
		}
	}
}
