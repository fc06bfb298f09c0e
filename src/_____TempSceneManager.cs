using UnityEngine.Networking;

public class _____TempSceneManager : NetworkBehaviour {
    void Awake() {
        gameObject.SetActive(isServer);
    }

    public void OnLoadLevelClicked() {
        NetworkManager.singleton.ServerChangeScene("MultiplayerLevel");
    }
}
