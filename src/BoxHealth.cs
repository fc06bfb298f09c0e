/*
 * Plays an explosion effect at the object's position, then runs the base Health death handling.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody2D))]
public class BoxHealth : Health
{
    public override void Die()
    {
        SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(transform.position);
        base.Die();
    }
}
