/*
 * On death, plays a blood effect at the player's position on every client; only the local player's
 * copy broadcasts OnPlayerDied.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]


public class PlayerHealth : Health {

    Player player;

    private void Awake()
    {
        player = GetComponent<Player>();
    }

    public override void Die()
    {
        SceneSingleton<SceneEffects>.sceneInstance.PlayBlood(transform.position);

        if (isLocalPlayer)
        {
            Messenger.Invoke(Events.OnPlayerDied);
        }

        base.Die();
    }
}
