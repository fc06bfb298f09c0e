/*
 * Plays a big explosion effect on death and, when sendEvent is set, raises OnEnemyDied before the
 * base Health death runs.
 */
using UnityEngine;
using UnityEngine.Networking;


public class EnemyHealth : Health
{
    [SerializeField] private bool sendEvent = false;
    public override void Die()
    {
        SceneSingleton<SceneEffects>.sceneInstance.PlayBigExplosion(transform.position);
        if (sendEvent)
        {
            Messenger.Invoke(Events.OnEnemyDied);    
        }
        
        base.Die();
    }
}
