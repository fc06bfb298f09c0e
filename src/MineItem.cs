/*
 * Carryable mine. Picking it up swaps to the mineAfter sprite, deactivates the MineBase and sets
 * the child detector's target mask to targetMask. Putting it down only releases it with the given
 * velocity.
 */
using UnityEngine;

[RequireComponent(typeof(MineBase))]
[RequireComponent(typeof(SpriteRenderer))]


public class MineItem : Item
{
	[SerializeField]
	private Sprite mineAfter;
	[SerializeField]
	private LayerMask targetMask;

	private SpriteRenderer renderer;
	private MineBase mineBase;
	private DetectorBase detectorBase;

	protected override void Awake()
	{
		base.Awake();
		renderer = GetComponent<SpriteRenderer>();
		mineBase = GetComponent<MineBase>();
		detectorBase = this.GetRequiredComponentInChildren<DetectorBase>();
	}

	public override void OnTake(Transform parent)
	{
		base.OnTake(parent);
		renderer.sprite = mineAfter;
		mineBase.Deactivate();
		detectorBase.targetMask = targetMask;
	}

	public override void OnPut(Vector2 velocity)
	{
		base.OnPut(velocity);
	}
}
