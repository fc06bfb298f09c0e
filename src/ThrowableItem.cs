/*
 * On release, ignores the passed velocity and uses throwVelocity, with x taking the sign of
 * lossyScale.x to match the holder's facing.
 */
using UnityEngine;

public class ThrowableItem : Item
{
    public override void OnTake(Transform parent)
    {
        base.OnTake(parent);
    }

    public override void OnPut(Vector2 velocity)
    {
        base.OnPut(new Vector2(throwVelocity.x * Mathf.Sign(transform.lossyScale.x), throwVelocity.y));
    }
}
