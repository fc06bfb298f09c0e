/*
 * A networked mine that activates when any child detector reports a target. On detonation it may
 * push nearby rigidbodies away, then applies damage. On the server it asks clients to play an
 * explosion and remove the object.
 */
using UnityEngine;
using UnityEngine.Networking;

	public class ExplodingMine : MineBase
	{
		                   /// <summary>
		                   /// When false, detonation skips the repulsion push.
		                   /// </summary>
		                   public  bool      useForce           = true;
		[ SerializeField ] private float     repulsionRadius    = 5f;
		[ SerializeField ] private float     repulsionForce     = 5f;
		                   private DetectorBase detector;
		                   private Signal     signal;
		[ SerializeField ] private LayerMask repulsionMask;

		protected override void Awake ()
		{
			base.Awake();
			signal   = this.GetRequiredComponentInChildren<Signal> ();
			detector = this.GetRequiredComponentInChildren<DetectorBase> ();
			detector.OnTargetDetected += OnTargetDetected;
		}

		public void OnTargetDetected ( GameObject target )
		{
			signal.Detection();
			Activate();
		}

		private void ApplyForce ()
		{
			var results = Physics2D.OverlapCircleAll( transform.position, repulsionRadius, repulsionMask );

			foreach ( var res in results )
			{
				var dist = Vector3.Distance(transform.position, res.transform.position );
				// Linear falloff: with radius 5 and force 5, a collider 2 units away gets 5 × (1 −
				// 0.4) = 3, and one at the edge gets 0.
				var force = repulsionForce * (1f - dist / repulsionRadius );
	            
				if ( res.attachedRigidbody != null )
					res.attachedRigidbody.AddForce ( force * ( res.transform.position - transform.position ).normalized, ForceMode2D.Impulse );
			}
		}

		protected override void OnDetonated ()
		{
			if ( useForce )
			{
				ApplyForce ();
			}
			ApplyDamage();
			if ( isServer )
			{
				RpcDestroy();
			}
		}

		[ ClientRpc ]
		private void RpcDestroy ()
		{
			SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion( transform.position );
			// Only a receiving peer that is also the server destroys the networked object.
			if ( isServer )
			{
				NetworkServer.Destroy( gameObject );
			}
		}

		public override void Deactivate ()
		{
			base.Deactivate();
			signal.Miss ();
		}
	}
