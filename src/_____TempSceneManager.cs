/*
 * Only the server keeps this object active, and its button moves every peer to MultiplayerLevel.
 */
using UnityEngine.Networking;

public class _____TempSceneManager : NetworkBehaviour {
    public override void OnStartClient() {
        gameObject.SetActive(isServer);
    }

    public void OnLoadLevelClicked() {
        NetworkManager.singleton.ServerChangeScene("MultiplayerLevel");
    }
}
