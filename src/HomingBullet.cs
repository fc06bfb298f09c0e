/*
 * Holds a target transform, set through SetTarget, for subclasses to steer toward.
 */
using UnityEngine;

public class HomingBullet : BulletBase {
	public Transform target { get; private set; }

	public virtual void SetTarget (Transform target)
	{
		this.target = target;
	}
}
