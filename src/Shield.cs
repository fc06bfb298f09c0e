/*
 * Its hitbox is on only while the shield is held: taking it enables the hitbox and putting it down
 * disables it.
 */
using UnityEngine;

public class Shield : Item
{
	public BoxCollider2D hitbox;

	public override void OnTake(Transform parent)
	{
		base.OnTake(parent);
		hitbox.enabled = true;
	}

	public override void OnPut(Vector2 velocity)
	{
		base.OnPut(velocity);
		hitbox.enabled = false;
	}
}
