// Stand-in for UNet's (UnityEngine.Networking) NetworkManager and NetworkStartPosition: an in-process host, no sockets; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static string networkSceneName = "";
        static AsyncOperation s_LoadingSceneAsync;
        static readonly List<Transform> startPositions = new List<Transform>();
        static int startPositionIndex;

        static NetworkManager() => EngineHost.OnReset(() =>
        {
            singleton = null;
            networkSceneName = "";
            s_LoadingSceneAsync = null;
            startPositions.Clear();
            startPositionIndex = 0;
        });

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public bool dontDestroyOnLoad = true;
        public int maxConnections = 4;
        public string onlineScene = "";
        public string offlineScene = "";
        [SerializeField] ConnectionConfig m_ConnectionConfig = new ConnectionConfig();
        [NonSerialized] public bool isNetworkActive;
        [NonSerialized] NetworkClient m_Client;

        public ConnectionConfig connectionConfig => m_ConnectionConfig;

        public NetworkClient client => m_Client;

        public static void RegisterStartPosition(Transform start) => startPositions.Add(start);

        public static void UnRegisterStartPosition(Transform start) => startPositions.Remove(start);

        void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
        }

        // A scene change started by ServerChangeScene ends here once its load is done.
        void Update()
        {
            if (s_LoadingSceneAsync == null || !s_LoadingSceneAsync.isDone)
                return;
            s_LoadingSceneAsync = null;
            if (!NetworkServer.active)
                return;
            OnServerSceneChanged(networkSceneName);
            if (m_Client != null)
                OnClientSceneChanged(m_Client.connection);
        }

        /// <summary>
        /// This stub never reads networkPort, maxConnections, connectionConfig, onlineScene or
        /// offlineScene. UNet's host listens on networkPort, loads onlineScene when it starts and
        /// offlineScene when it stops. Here StartHost only links a local client to the in-process
        /// server and, unless a scene load is under way, asks for its player at once.
        /// </summary>
        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            var conn = new NetworkConnection { address = "localhost", isConnected = true };
            m_Client = new NetworkClient(conn, true);
            NetworkServer.Listen(m_Client);
            isNetworkActive = true;
            OnClientConnect(conn);
            return m_Client;
        }

        // No remote host answers here: the attempt fails after half a second.
        public NetworkClient StartClient()
        {
            m_Client = new NetworkClient(new NetworkConnection { address = networkAddress }, false);
            isNetworkActive = true;
            StartCoroutine(FailConnection(m_Client));
            return m_Client;
        }

        IEnumerator FailConnection(NetworkClient attempt)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            if (m_Client != attempt)
                yield break;
            attempt.Shutdown();
            OnClientDisconnect(attempt.connection);
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
                return;
            foreach (var p in NetworkServer.localConnection.playerControllers.ToArray())
                if (p.gameObject != null)
                    NetworkServer.Destroy(p.gameObject);
            NetworkServer.Reset();
            isNetworkActive = m_Client != null;
        }

        public void StopClient()
        {
            m_Client?.Shutdown();
            m_Client = null;
            isNetworkActive = NetworkServer.active;
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName) || !NetworkServer.active)
            {
                Debug.LogError("ServerChangeScene(" + newSceneName + ") needs a scene name and an active server.");
                return;
            }
            networkSceneName = newSceneName;
            foreach (var conn in NetworkServer.connections)
                conn.isReady = false;
            s_LoadingSceneAsync = SceneManager.LoadSceneAsync(newSceneName);
        }

        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            if (startPositions.Count == 0)
                return null;
            // This stub always goes round robin over the start positions that still exist, while
            // UNet picks by playerSpawnMethod, which defaults to random.
            return startPositions[startPositionIndex++ % startPositions.Count];
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null || playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The NetworkManager's playerPrefab is empty or has no NetworkIdentity.");
                return;
            }
            var start = GetStartPosition();
            var player = start != null ? Instantiate(playerPrefab, start.position, start.rotation) : Instantiate(playerPrefab);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        // The local client is ready and asks for its player, once a scene change under way has ended.
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (s_LoadingSceneAsync != null)
                return;
            conn.isReady = true;
            if (autoCreatePlayer)
                OnServerAddPlayer(conn, 0);
        }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            conn.isReady = true;
            if (autoCreatePlayer && !conn.playerControllers.Exists(p => p.gameObject != null))
                OnServerAddPlayer(conn, 0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn) => StopClient();

        public virtual void OnServerSceneChanged(string sceneName) { }

        public virtual void OnStartHost() { }

        public virtual void OnStopHost() { }
    }

    public class NetworkStartPosition : MonoBehaviour
    {
        void Awake() => NetworkManager.RegisterStartPosition(transform);

        void OnDestroy() => NetworkManager.UnRegisterStartPosition(transform);
    }
}
