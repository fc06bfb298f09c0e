/*
 * Detects targets within a circle that have a clear line of sight from the center, and draws that
 * circle as an editor gizmo.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleDetector : DetectorBase
{
            public float radius;		protected override void FixedUpdateDetection (ref List<GameObject> results)
		{
			var results2d = Physics2D.OverlapCircleAll ( transform.position, radius, targetMask );
			if ( results2d.Length == 0 )
			{
				return;
			}

			foreach ( var res in results2d )
			{
				var dir  = res.transform.position - transform.position;
				var dist = Vector3.Distance ( transform.position, res.transform.position );

				// The ray stops at the target's distance, so only obstacles between center and
				// target block it.
				var hit = Physics2D.Raycast ( transform.position, dir, dist, obstacleMask );
				if ( hit == false )
				{
					results.Add ( res.gameObject );
				}
			}
		}

			protected void OnDrawGizmosSelected ()
		{
			var color  = Color.cyan;
			Gizmos.color = color;
			GizmosUtils.DrawWireArc ( transform.position, Vector3.forward, Vector3.right, 360f, radius, color );
			// The same circle is drawn again as a faint fill at alpha 0.1 under the opaque
			// outline.
			color.a = 0.1f;
			GizmosUtils.DrawSolidArc ( transform.position, Vector3.forward, Vector3.right, 360f, radius, color );
		}
}
