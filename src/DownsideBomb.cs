/*
 * Turns a networked object into a one-shot bomb cluster. The first target its ray detector reports
 * sets a flag, spawns bombs on the server, switches the sprite and raises BombExploded. Later
 * detections return early, so activation happens once per instance.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

	[RequireComponent(typeof(RayDetector))]
	[RequireComponent(typeof(SpriteSwitcher))]
	public class DownsideBomb : NetworkBehaviour
	{
		/// <summary>
		/// Starts with an empty handler so it can be invoked without a null check.
		/// </summary>
		public event Action BombExploded = () => { };

		              public RangeFloat      explodeDelayRange;
		public float bombSpawnProbability = 0.1f;

		public int bombCount = 16;
		public float force = 2.0f;

		public ExplodingMine bombPfb;

		public PhysicsMaterial2D bombMaterial;

		private DetectorBase   detector;
		private SpriteSwitcher spriteSwitcher;

		private bool isDetonated;

		protected void Awake ()
		{
			spriteSwitcher = GetComponent<SpriteSwitcher> ();
			detector       = GetComponent<DetectorBase> ();
		}

		private void Start ()
		{
			detector.OnTargetDetected += OnTargetDetected;
		}

		private void OnTargetDetected ( GameObject o )
		{
			if ( isDetonated )
			{
				return;
			}

			isDetonated = true;
			Activate ();
		}

		protected void Activate ()
		{
			SpawnBombs();
			spriteSwitcher.Switch ();
			BombExploded ();
		}

		[ ServerCallback ]
		public void SpawnBombs ()
		{
			if ( !NetworkServer.active )
			{
				return;
			}

			for ( var i = 0; i < bombCount; i++ )
			{
				var bomb = Instantiate ( bombPfb, transform.position, Quaternion.identity );
				// Random.value above bombSpawnProbability launches the bomb, so about 90% of bombs
				// at 0.1. The rest are spawned at rest and not activated.
				if ( UnityEngine.Random.value > bombSpawnProbability )
				{
					var r = bomb.GetComponent<Rigidbody2D>();
					// Angles spread from 45° toward 135°: with 16 bombs, i = 0 gives 45° and i =
					// 15 gives 129.375°. Each vector is then scaled to length force.
					r.velocity = Rotate ( Vector2.right, ( i / ( float )bombCount ) * 90.0f + 45.0f ).normalized * force;
					r.sharedMaterial = bombMaterial;
					bomb.SetTimer ( explodeDelayRange.randomValue );
					bomb.useForce = false;
					bomb.Activate ();
				}
				NetworkServer.Spawn ( bomb.gameObject );
			}
		}

		/// <summary>
		/// Rotates counterclockwise by degrees, e.g. (1, 0) by 90° gives about (0, 1).
		/// </summary>
		public Vector2 Rotate ( Vector2 v, float degrees ) {
			var sin = Mathf.Sin ( degrees * Mathf.Deg2Rad );
			var cos = Mathf.Cos ( degrees * Mathf.Deg2Rad );
			
			var tx = v.x;
			var ty = v.y;
				
			v.x = ( cos * tx ) - ( sin * ty );
			v.y = ( sin * tx ) + ( cos * ty );
			
			return v;
		}
	}
