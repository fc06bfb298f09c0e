/*
 * Drives a walking enemy that patrols in the direction it faces and speeds up while a target is
 * seen. A child field detector reports sightings through events wired in Start. A sighting
 * switches the enemy to Active and running at once. A miss starts a timed coroutine that later
 * drops it back to Passive and walking. Each physics step first reverses facing when the forward
 * checker reports anything, then eases horizontal velocity toward the chosen speed.
 */
using System.Collections;
using UnityEngine;

	[RequireComponent ( typeof ( Rigidbody2D ) )]
	public class BadHead : EnemyBase
	{
		private Signal                       signal      ;
		private DetectorBase                 detector    ;
		private Rigidbody2D                  rigidbody2D ;
		private ForwardChecker               forwardChecker ;

		private bool isRunning = false;

		private float velocityXSmoothing;

		[ SerializeField ] private float moveVelocity    = 1.0f;
		[ SerializeField ] private float runVelocity     = 6.0f;
		[ SerializeField ] public  float inertiaTime     = 1.0f;
		              private  float accelerationTime    = 0.15f;

		private void Awake ()
		{
			rigidbody2D    =                            GetComponent<Rigidbody2D>          ();
			detector       = this.GetRequiredComponentInChildren<FieldDetector>   ();
			forwardChecker = this.GetRequiredComponentInChildren<ForwardChecker> ();
			signal         = this.GetRequiredComponentInChildren<Signal>          ();
		}

		private void Start ()
		{
			detector.OnTargetDetected += OnTargetDetected;
			detector.OnTargetMissed   += OnTargetMissed  ;
		}

		private void FixedUpdate ()
		{
			if ( forwardChecker.any )
			{
				FlipImmideatly ();
			}

			var velocity = CalculateVelocity ( isRunning ? runVelocity : moveVelocity );
			SetHorizontalVelocity ( velocity );
		}
		
		private void SetHorizontalVelocity ( float x )
		{
			// Only x is replaced, so the vertical speed set by physics is kept.
			var velocity = rigidbody2D.velocity;
			velocity.x      = x;
			rigidbody2D.velocity = velocity;
		}

		public void OnTargetDetected ( GameObject target )
		{
			SetState ( EnemyState.Active );
			signal.Detection();
			isRunning = true;
			// This stop and the StartCoroutine call both use the string name, which the stop needs
			// to find the coroutine; a sighting during the delay cancels the pending return to
			// walking.
			StopCoroutine ( "RunInertia" );
		}

		public void OnTargetMissed ( GameObject target )
		{
			StartCoroutine ( "RunInertia" );
		}

		private IEnumerator RunInertia ()
		{
			yield return new WaitForSeconds ( inertiaTime );
			signal.Miss();
			SetState ( EnemyState.Passive );
			isRunning = false;
		}

		private float CalculateVelocity ( float velocity )
		{
			// localScale.x gives the facing sign, so scale.x = -1 while running targets -6.
			// SmoothDamp reaches the target over roughly accelerationTime and keeps its rate in
			// velocityXSmoothing between steps.
			var targetVelocity = transform.localScale.x * velocity;
			return Mathf.SmoothDamp ( rigidbody2D.velocity.x, targetVelocity, ref velocityXSmoothing, accelerationTime );
		}
	}
