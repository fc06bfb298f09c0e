/*
 * A server-side shot that network-destroys itself as soon as its DamageDealer, on itself or a
 * child, reports damage applied.
 */
using UnityEngine.Networking;

public class Shot : BulletBase {
	private DamageDealer damageDealer;

	[ServerCallback]
	private void Start () {

		if (!NetworkServer.active)
			return;
		
		damageDealer = this.GetRequiredComponentInChildren<DamageDealer>();
		damageDealer.OnDamageApplied += OnDamageApplied;
	}

	private void OnDamageApplied()
	{
		NetworkServer.Destroy(gameObject);
	}
}
