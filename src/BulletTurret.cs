/*
 * Base for turrets that aim a gun at a detected target and fire through a child bullet launcher.
 * Detector events record or clear the target and trigger the signal. Each physics step turns the
 * gun toward the target, or back to pointing up when nothing is detected. When the gun faces the
 * target closely enough and the launcher is ready, a locked attack coroutine pauses, fires one
 * bullet and pauses again before aiming resumes.
 */
using System.Collections;
using UnityEngine;

	[RequireComponent(typeof(CircleDetector))]
	public abstract class BulletTurret : MonoBehaviour
	{
		[ SerializeField ]
		protected Transform gun;

		protected DetectorBase     detector     ;
		protected Signal           signal       ;
		protected BulletLauncher     bulletLauncher ;
		
		protected Transform target;

		/// <summary>
		/// Set for the whole attack coroutine; it freezes aiming and keeps a second attack from
		/// starting.
		/// </summary>
		protected bool gunLocked = false;

		[ SerializeField ] protected float rotationSpeed = 60f;
		[ SerializeField ] protected float maxAttackAngle = 30f;

		private void Awake ()
		{
			detector       =           GetComponent<DetectorBase>();
			bulletLauncher   = this.GetRequiredComponentInChildren<BulletLauncher>();
			signal         = this.GetRequiredComponentInChildren<Signal>();
		}

		private void Start ()
		{
			detector.OnTargetDetected += OnTargetDetected;
			detector.OnTargetMissed   += OnTargetMissed  ;
		}

		private void FixedUpdate ()
		{
			if ( detector.detected )
			{
				var dir = target.position - gun.position;

				if ( !gunLocked )
				{
					// LookRotation with forward as the view axis turns the gun's local up toward
					// dir. RotateTowards caps the turn at rotationSpeed degrees per second, e.g.
					// 60 × 0.02 s = 1.2° per step.
					var rot = Quaternion.LookRotation ( Vector3.forward, dir );
					gun.rotation = Quaternion.RotateTowards ( gun.rotation, rot, rotationSpeed * Time.deltaTime );
				}

				// fire bullets
				if ( !gunLocked && bulletLauncher.isReady && Vector2.Angle ( dir, gun.TransformDirection(Vector3.up) ) < maxAttackAngle / 2 )
				{
					// Fires only when the gun's up axis is within half of maxAttackAngle of the
					// target, so 30 allows 15° either side.
					StartCoroutine ( "AttackIteration" );
				}
			}
			else
			{
				var rot = Quaternion.LookRotation ( Vector3.forward, Vector3.up );
				gun.rotation = Quaternion.RotateTowards ( gun.rotation, rot, rotationSpeed *  Time.deltaTime );
			}
		}

		private void OnTargetDetected ( GameObject o )
		{
			signal.Detection ();
			target = o.transform;
		}

		private void OnTargetMissed ( GameObject o )
		{
			signal.Miss ();
			target = null;
		}

		protected void PrepareBullet ( GameObject bullet )
		{
			bullet.transform.rotation = gun.rotation;
		}

		protected IEnumerator AttackIteration ()
		{
			gunLocked = true;
			// A full cycle takes 0.5 s while the target stays detected; a lost target unlocks
			// after 0.25 s without firing.
			yield return new WaitForSeconds ( 0.25f );

			if ( detector.detected )
			{
				var bullet = bulletLauncher.Launch ();
				if ( bullet != null )
				{
					PrepareBullet ( bullet );
				}
				yield return new WaitForSeconds ( 0.25f );
			}

			gunLocked = false;
		}
	}
