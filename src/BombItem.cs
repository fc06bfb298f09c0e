/*
 * Throwable bomb: when released it is flung with throwVelocity, fires its child Signal, and starts
 * two independent timers. After activationDelay the DetectorBase is enabled; after detonationDelay
 * the MineBase is set off whatever the detector did.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ExplodingMine))]
[RequireComponent(typeof(MineBase))]


public class BombItem : Item {

	public float activationDelay;
	public float detonationDelay;

	MineBase mineBase;
	DetectorBase detectorBase;
	Signal signal;

	protected override void Awake()
	{
		base.Awake();
		signal = this.GetRequiredComponentInChildren<Signal>();
		mineBase = GetComponent<MineBase>();
		detectorBase = GetComponent<DetectorBase>();
	}

	public override void OnTake(Transform parent)
	{
		base.OnTake(parent);
	}

	public override void OnPut(Vector2 velocity)
	{
		// The passed velocity is ignored. x takes the sign of lossyScale.x, so a holder facing
		// left throws the bomb leftward.
		base.OnPut(new Vector2(throwVelocity.x * Mathf.Sign(transform.lossyScale.x), throwVelocity.y));

		signal.Detection();

		StartCoroutine("EnableDetector");
		StartCoroutine("Detonate");
	}

	IEnumerator EnableDetector()
	{
		yield return new WaitForSeconds(activationDelay);
		detectorBase.enabled = true;
	}

	IEnumerator Detonate()
	{
		yield return new WaitForSeconds(detonationDelay);
		mineBase.ActivateImmidiatly();
	}
}
