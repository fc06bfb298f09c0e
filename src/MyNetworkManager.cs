/*
 * Extends Unity's networking manager to keep a session running: a local host by default, switched
 * on request to an online host or a client on the online port, and back to a local host on the
 * offline port when that session ends. Start, StartMyHost, StartMyClient, StopMyHost,
 * ClientDisconnect and OnClientDisconnect each lead to networkManager being started again, after
 * which the seed and scene handlers are registered on the new client. Through those handlers the
 * server drives every client: SyncSeed shares the level generator inputs and LoadScene sends
 * everyone to the loader scene.
 */
using System.Reflection;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class MyNetworkManager : NetworkManager {

    /// <summary>
    /// Set by the first instance to run Start; later copies destroy their own GameObject.
    /// </summary>
    public static MyNetworkManager instance { get; private set; }
    
    public bool hostEnabled;
    public bool clientEnabled;

    const int offlinePort = 7887;
    const int onlinePort = 7878;

    public const short SeedMsgId = 888;
    public const short SceneMsgId = 889;

    public NetworkManager networkManager;

    public bool isActive {
        get { return clientEnabled || hostEnabled; }
    }

    /// <summary>
    /// Reads the private static s_LoadingSceneAsync field of Unity's NetworkManager through
    /// reflection, exposing the AsyncOperation kept there.
    /// </summary>
    public AsyncOperation loadingSceneAsync {
        get {
            System.Type type = typeof(NetworkManager);
            var field = type.GetField("s_LoadingSceneAsync", BindingFlags.Static | BindingFlags.NonPublic);

            return field.GetValue(null) as AsyncOperation;
        }
    }

    public void SyncSeed(int levelNumber, int complexity) {
        if(!NetworkServer.active) {
            return;
        }

        SeedMessage msg = new SeedMessage();
        // Unity's integer Random.Range excludes the maximum, so seeds fall between 0 and 99999998.
        msg.seed = Random.Range(0, 99999999);
        msg.level = levelNumber;
        msg.complexity = complexity;

        NetworkServer.SendToAll(SeedMsgId, msg);
    }

    public void StartMyClient() {                
        if(clientEnabled) {
            return;
        }
        
        // The running session, local host included, is stopped before switching to the online
        // port.
        networkManager.StopHost();
                
        networkPort = onlinePort;
        
        clientEnabled = true;

        // The client itself starts after a 0.1 s wait inside the coroutine, not during this call.
        StartCoroutine(StartClientWithDelay());
    }

    public string LocalIPAddress() {
        return Network.player.ipAddress;
    }

    void Start() {
        if(instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;

        networkManager.StartHost();

        // StartHost creates a new NetworkClient, so handlers are registered on it after each
        // start; the other start paths repeat this.
        client.RegisterHandler(SeedMsgId, OnSyncSeed);

        client.RegisterHandler(SceneMsgId, OnAsyncSceneLoaded);
    }

    public void OnSyncSeed(NetworkMessage msg) {
        SeedMessage message = msg.ReadMessage<SeedMessage>();
        Mail.AddPackage("Generator", "LevelNumber", message.level);
        Mail.AddPackage("Generator", "Complexity", message.complexity);
        Mail.AddPackage("Generator", "Seed", message.seed);
    }

    public void StartMyHost(int connections) {
        if(hostEnabled) {
            return;
        }
        
        hostEnabled = true;
        
        networkManager.StopHost();
        
        networkAddress = "localhost";
        networkPort = onlinePort;
        
        StartCoroutine(StartHostWithDelay(connectionConfig, connections));
    }

    IEnumerator StartHostWithDelay(ConnectionConfig conf, int conn) {
        yield return new WaitForSeconds(0.1f);

        networkManager.StartHost();

        client.RegisterHandler(SeedMsgId, OnSyncSeed);

        client.RegisterHandler(SceneMsgId, OnAsyncSceneLoaded);
    }

    IEnumerator StartClientWithDelay() {
        yield return new WaitForSeconds(0.1f);

        networkManager.StartClient();

        client.RegisterHandler(SeedMsgId, OnSyncSeed);

        client.RegisterHandler(SceneMsgId, OnAsyncSceneLoaded);
    }

    public void StopMyHost() {
        if(!hostEnabled) {
            return;
        }
        
        hostEnabled = false;
        
        networkAddress = "localhost";
        
        networkManager.StopHost();
        
        // The port goes back to offline after the stop, so the local host restarted after the
        // delay listens there.
        networkPort = offlinePort;
        
        StartCoroutine(StartHostWithDelay(connectionConfig, 1));
    }

    public void ClientDisconnect() {
        if(!clientEnabled) {
            return;
        }

        networkAddress = "localhost";

        networkManager.StopHost();
                
        clientEnabled = false;
        networkPort = offlinePort;

        StartCoroutine(StartHostWithDelay(connectionConfig, 1));
    }

    public GameObject AddPlayer(NetworkConnection conn, int skinId) {
        GameObject player = Instantiate(ISSingleton<GameManager>.Instance.FindSkinViewDataById(skinId).prefab);
        player.transform.position = GetStartPosition().position;

        // Controller id 1 is used for this connection's player; ReplacePlayer uses the same id so
        // it swaps that player.
        NetworkServer.AddPlayerForConnection(conn, player, 1);

        return player;
    }
    
    public GameObject ReplacePlayer(NetworkConnection conn, int skinId) {
        GameObject player = Instantiate(ISSingleton<GameManager>.Instance.FindSkinViewDataById(skinId).prefab);
        player.transform.position = GetStartPosition().position;

        NetworkServer.ReplacePlayerForConnection(conn, player, 1);
        
        return player;
    }

    public override void OnClientDisconnect(NetworkConnection conn) {
        base.OnClientDisconnect(conn);

        Toast.Show("Host not responding...");

        clientEnabled = false;
        networkPort = offlinePort;

        // A client that lost its host falls back to a local host, unless this process is already
        // serving.
        if(!NetworkServer.active) {
            networkManager.StartHost();

            client.RegisterHandler(SeedMsgId, OnSyncSeed);

            client.RegisterHandler(SceneMsgId, OnAsyncSceneLoaded);
        }
    }

    public void LoadScene(string loadingScene) {
        if(!NetworkServer.active) {
            return;
        }

        AsyncSceneMessage msg = new AsyncSceneMessage();
        msg.loadingScene = loadingScene;

        NetworkServer.SendToAll(SceneMsgId, msg);
    }
    
    public void OnAsyncSceneLoaded(NetworkMessage msg) {
        var sceneMsg = msg.ReadMessage<AsyncSceneMessage>();
        // Every receiver, host included, flags UseNetworkAsync for SceneLoader and switches to
        // that scene.
        Mail.AddPackage("SceneLoader", "UseNetworkAsync", true);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneLoader");
    }
}
