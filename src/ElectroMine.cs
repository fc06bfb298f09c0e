/*
 * A mine that signals and activates when its field detector sees a target. On detonation it spawns
 * a discharge effect, applies damage and destroys itself locally.
 */
using UnityEngine;

	[ RequireComponent ( typeof ( FieldDetector ) ) ]
	public class ElectroMine : MineBase
	{
		[ SerializeField ] private ParticleSystem dischargePrefab;
		                 private DetectorBase        detector;
		                 private Signal            signal;

		protected override void Awake ()
		{
			base.Awake();
			signal   = this.GetRequiredComponentInChildren<Signal> ();
			detector = GetComponent<DetectorBase> ();
			// Subscribed in Awake after base setup, before any Start runs.
			detector.OnTargetDetected += OnTargetDetected;
		}

		public void OnTargetDetected ( GameObject target )
		{
			signal.Detection();
			Activate();
		}

		protected override void OnDetonated ()
		{
			Instantiate ( dischargePrefab, transform.position, transform.rotation );
			ApplyDamage ();
			Destroy ( gameObject );
		}

		public override void Deactivate ()
		{
			base.Deactivate();
			signal.Miss ();
		}
	}
