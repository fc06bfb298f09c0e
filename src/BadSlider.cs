/*
 * Moves a sliding enemy that patrols and speeds up while a target is seen. Detector events switch
 * it to Active and running immediately. A miss starts a coroutine that falls back to Passive and
 * walking after inertiaTime, unless a new sighting stops it first. Each physics step may flip
 * facing, then sets a smoothed horizontal speed only while the bottom checker reports contact.
 */
using System.Collections;
using UnityEngine;

	[RequireComponent ( typeof ( ForwardChecker ) )]
	[RequireComponent ( typeof ( Rigidbody2D    ) )]
	[RequireComponent ( typeof ( BottomChecker  ) )]
	[RequireComponent ( typeof ( RayDetector    ) )]
	public class BadSlider : EnemyBase
	{
		private Rigidbody2D      rigidbody2D     ;
		private DetectorBase     detector     ;
		private Signal           signal       ;
		private ForwardChecker   forwardChecker  ;
		private BottomChecker    horizontalChecker ;

		private bool isRunning = false;

		private float velocityXSmoothing;

		public float runVelocity     = 6.0f;
		public float moveVelocity    = 3.0f;
		public float inertiaTime     = 1.0f;
		
		              private  float accelerationTime    = 0.15f;

		private void Awake ()
		{
			rigidbody2D         = GetComponent<Rigidbody2D>      ();
			detector            = this.GetRequiredComponentInChildren<DetectorBase>    ();
			forwardChecker      = this.GetRequiredComponentInChildren<ForwardChecker>  ();
			horizontalChecker   = this.GetRequiredComponentInChildren<BottomChecker>   ();
			signal              = this.GetRequiredComponentInChildren<Signal>          ();
		}

		private void Start ()
		{
			detector.OnTargetDetected += OnTargetDetected;
			detector.OnTargetMissed   += OnTargetMissed  ;
		}

		private void FixedUpdate ()
		{
			// Flips in two cases. The first is something ahead while the bottom checker has
			// contact and the enemy is only walking, so a running enemy does not turn for an
			// obstacle ahead. The second is the bottom checker's left flag being set while not all
			// of it reports contact.
			if ( ( forwardChecker.any && horizontalChecker.any && !isRunning ) 
			      || ( horizontalChecker.left && !horizontalChecker.all) )
			{
				Flip();
			}

			// With no bottom contact the x velocity is left to physics, so the body keeps whatever
			// horizontal speed it already had.
			if ( horizontalChecker.any )
			{
				var velocity = CalculateVelocity ( isRunning ? runVelocity : moveVelocity );
				SetHorizontalVelocity(velocity);
			}
		}

		public void OnTargetDetected ( GameObject target )
		{
			SetState ( EnemyState.Active );
			signal.Detection();
			isRunning = true;
			// The string form matches the StartCoroutine call; a sighting during the delay cancels
			// the return to walking.
			StopCoroutine ( "RunInertia" );
		}

		public void OnTargetMissed ( GameObject target )
		{
			StartCoroutine ( "RunInertia" );
		}

		private IEnumerator RunInertia ()
		{
			yield return new WaitForSeconds ( inertiaTime );
			SetState ( EnemyState.Passive );
			signal.Miss();
			isRunning = false;
		}
		
		private void SetHorizontalVelocity ( float x )
		{
			var velocity = rigidbody2D.velocity;
			velocity.x        = x;
			rigidbody2D.velocity = velocity;
		}

		private float CalculateVelocity ( float velocity )
		{
			// The facing sign comes from localScale.x, so scale.x = 1 while walking targets 3.
			var targetVelocity = transform.localScale.x * velocity;
			return Mathf.SmoothDamp ( rigidbody2D.velocity.x, targetVelocity, ref velocityXSmoothing, accelerationTime );
		}
	}
