/*
 * Only on the client that owns this player, points the scene's CameraFollow at this object, so
 * each client's camera follows its own player.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerSetup : NetworkBehaviour
{
    #region Private Fields
    #endregion

    #region Unity callbacks
    void Start()
    {
        if (isLocalPlayer)
        {
            SceneSingleton<CameraFollow>.sceneInstance.SetTarget(transform);
        }
    }

    void UNetVersion() { }
    #endregion
}
