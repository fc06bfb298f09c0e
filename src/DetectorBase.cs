/*
 * Runs a subclass's target query every fifth physics step, using this detector's own query flags,
 * and tracks one current target from the results. The global Physics2D flags are swapped in only
 * for the query and then restored. A target is kept while it stays in the results, replaced by the
 * first result if it drops out while others remain, and missed when the results are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract partial class DetectorBase : MonoBehaviour {
	[SerializeField] public LayerMask targetMask;
	[SerializeField] public LayerMask obstacleMask;

	[SerializeField] private bool queriesStartInColliders;
	[SerializeField] private bool queriesHitTriggers;
	

	public event Action<GameObject> OnTargetDetected = a => {};
	public event Action<GameObject> OnTargetMissed = a => {};
	
	public bool targetDetected;
	public GameObject target { get; private set; }

	protected List<GameObject> targets;

	public bool detected
	{
		get { return target != null; }
	}

	private int tickRate = 5;
	private int tickCount;

	protected DetectorBase()
	{
		targets = new List<GameObject>();
	}

	protected virtual void FixedUpdate ()
	{
		// With tickRate 5, the query runs on steps 0, 5, 10 and so on. Between those steps, target
		// keeps its last value.
		if (tickCount++ % tickRate != 0)
			return;

		targets.Clear();

		var queryStartInColliders = Physics2D.queriesStartInColliders;
		var queryHitTriggers = Physics2D.queriesHitTriggers;
		
		Physics2D.queriesStartInColliders = queriesStartInColliders;
		Physics2D.queriesHitTriggers = queriesHitTriggers;
		
		FixedUpdateDetection(ref targets);
		
		Physics2D.queriesStartInColliders = queryStartInColliders;
		Physics2D.queriesHitTriggers = queryHitTriggers;

		if (!targetDetected && target == null && targets.Count == 0)
			return;

		if(!targetDetected && target == null && targets.Count > 0)
		{
			target = targets.First();
			OnTargetDetected(target);
			targetDetected = true;
			return;
		}
		

		// Switching to another result raises no event. OnTargetDetected fires only when going from
		// no target to one.
		if (targetDetected && target == null && targets.Count > 0 || target != null && !targets.Contains(target) &&
		    targets.Count > 0)
		{
			target = targets.First();
			targetDetected = true;
			return;
		}

		if (target != null && !targets.Contains(target) || target == null && targetDetected)
		{
			OnTargetMissed(target);
			target = null;
			targetDetected = false;
			return;
		}
	}

	protected abstract void FixedUpdateDetection(ref List<GameObject> results);

	public void MissImmediately(bool invokeCallback)
	{
		if (invokeCallback)
		{
			OnTargetMissed(target);
		}

		target = null;
		targetDetected = false;
	}
}
