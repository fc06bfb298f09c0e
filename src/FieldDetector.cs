/*
 * Detects targets inside a view cone that are within viewRadius, within half of viewAngle either
 * side of a facing direction, and not hidden behind an obstacle. The facing comes from a world
 * angle mirrored by the object's scale. The editor gizmo draws the radius, the two cone edges and
 * a faint filled sector.
 */
using System.Collections.Generic;
using UnityEngine;

	public class FieldDetector : DetectorBase
	{
		protected override void FixedUpdateDetection ( ref List<GameObject> results )
		{
			var results2d = Physics2D.OverlapCircleAll ( transform.position, viewRadius, targetMask );
			if ( results2d.Length == 0 )
			{
				return;
			}

			foreach ( var res in results2d )
			{
				var dir         = res.transform.position - transform.position;
				var dist        = Vector3.Distance ( transform.position, res.transform.position );

				var eyesAngle   = Vector2.Angle ( worldDirection, dir );
				// The comparison is strict: with viewAngle 90, targets up to just under 45° from
				// the facing count. With 360, all but the exact back direction count.
				var isInViewDst = eyesAngle < viewAngle / 2f;

				if ( isInViewDst == false )
				{
					continue;
				}

				var hit = Physics2D.Raycast ( transform.position, dir, dist, obstacleMask );
				if ( hit == true )
				{
					continue;
				}

				results.Add ( res.gameObject );
			}
		}

		[ SerializeField ] private float direction;
		[ SerializeField ] private float viewRadius = 3f;
		[ SerializeField, Range ( 0f, 360f ) ] private float viewAngle = 90f;

		public float ViewAngle  => viewAngle;
		public float ViewRadius => viewRadius;

		private Vector2 worldDirection
		{
			get
			{
				// The angle is taken as a world angle, ignoring rotation, and scaling by
				// lossyScale mirrors it, so direction 0 with scale x = -1 gives (-1, 0). Only the
				// angle of the result matters to the cone test, not its length.
				var result = DirFromAngle ( direction, true );
				result.Scale ( transform.lossyScale );
				return result;
			}
		}

		protected void OnDrawGizmosSelected ()
		{
			var color  = Color.cyan;
			Gizmos.color = color;
			GizmosUtils.DrawWireArc ( transform.position, -Vector3.forward, Vector3.right, 360f, ViewRadius, color );

			// Cone edges are built from the facing's signed angle; DirFromAngle with false also
			// adds the object's z rotation.
			var eulerAngle = Vector2.SignedAngle ( Vector2.right, worldDirection );
			var viewAngleA = DirFromAngle ( -ViewAngle / 2f + eulerAngle, false );
			var viewAngleB = DirFromAngle ( ViewAngle / 2f + eulerAngle, false );

			Gizmos.DrawLine ( transform.position, transform.position + viewAngleA * ViewRadius );
			Gizmos.DrawLine ( transform.position, transform.position + viewAngleB * ViewRadius );

			color.a = 0.1f;
			GizmosUtils.DrawSolidArc ( transform.position, -Vector3.forward, viewAngleB, ViewAngle, ViewRadius, color );
		}

		public Vector3 DirFromAngle ( float angleInDegrees, bool angleIsGlobal )
		{
			if ( angleIsGlobal == false )
			{
				angleInDegrees += transform.eulerAngles.z;
			}
			// Returns a unit vector in the XY plane, e.g. 90° gives (0, 1).
			return new Vector3 ( Mathf.Cos ( angleInDegrees * Mathf.Deg2Rad ), Mathf.Sin ( angleInDegrees * Mathf.Deg2Rad ) );
		}
	}
