/*
 * Detects the first target-layer collider along a ray set in local space. It keeps that collider
 * only when no obstacle lies between this object and the target's position.
 */
using System.Collections.Generic;
using UnityEngine;

	public class RayDetector : DetectorBase
	{
		[ SerializeField ] private Vector2 direction;
		[ SerializeField ] private float distance;

		protected override void FixedUpdateDetection ( ref List<GameObject> results )
		{
			// TransformVector applies the object's rotation and scale, so flipping the object
			// flips the ray.
			var hit2d = Physics2D.Raycast ( transform.position, transform.TransformVector ( direction ), distance, targetMask );
			if ( hit2d == false )
			{
				return;
			}

			var dir     = hit2d.transform.position - transform.position;
			var dist    = Vector3.Distance ( transform.position, hit2d.transform.position );
			// This check aims at the target's transform position, not at the hit point.
			var blocked = Physics2D.Raycast ( transform.position, dir, dist, obstacleMask );

			if ( blocked == false )
			{
				results.Add ( hit2d.transform.gameObject );
			}
		}

		protected void OnDrawGizmosSelected ()
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawRay ( transform.position, transform.TransformVector ( direction ) * distance );
		}
	}
