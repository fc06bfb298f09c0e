/*
 * Empty networked base type that HomingBullet and Shot derive from.
 */
using UnityEngine.Networking;

public abstract class BulletBase : NetworkBehaviour
{
}
