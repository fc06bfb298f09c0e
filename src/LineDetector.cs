/*
 * Detects every target-layer collider crossing a line segment, with no obstacle check, and draws
 * that segment as a gizmo.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineDetector : DetectorBase
{
		[ SerializeField ] private Vector2 start;
		[ SerializeField ] private Vector2 end;
		[ SerializeField ] private bool worldSpace = true;

		public Vector2 Start
		{
			get => start;
			set => start = value;
		}

		public Vector2 End
		{
			get => end;
			set => end = value;
		}
		
		public bool WorldSpace
		{
			get => worldSpace;
			set => worldSpace = value;
		}

		protected override void FixedUpdateDetection ( ref List<GameObject> results )
		{
			var p1 = start;
			var p2 = end;

			// With worldSpace false, start and end are local points moved, rotated and scaled by
			// the transform, and the z of the result is dropped back into Vector2.
			if ( worldSpace == false )
			{
				p1 = transform.TransformPoint ( p1 );
				p2 = transform.TransformPoint ( p2 );
			}

			// LinecastAll returns all colliders on targetMask along the segment, not just the
			// first.
			var hits = Physics2D.LinecastAll ( p1, p2, targetMask );
			if ( hits.Length == 0 )
			{
				return;
			}

			foreach ( var hit in hits )
			{
				results.Add ( hit.transform.gameObject );
			}
		}
		
		protected void OnDrawGizmosSelected ()
		{
			var p1 = start;
			var p2 = end;

			if ( worldSpace == false )
			{
				p1 = transform.TransformPoint ( p1 );
				p2 = transform.TransformPoint ( p2 );
			}

			Gizmos.color = Color.cyan;
			Gizmos.DrawLine ( p1, p2 );
		}
	}
