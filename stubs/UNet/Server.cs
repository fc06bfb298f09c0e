// Stand-in for UNet's (UnityEngine.Networking) NetworkServer, NetworkClient and NetworkConnection, plus the legacy UnityEngine.Network: an in-process host, no sockets; not Unity's code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class ConnectionConfig { }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;
    }

    public class NetworkConnection
    {
        public int connectionId;
        public bool isReady;
        public string address;
        public bool isConnected;

        public List<PlayerController> playerControllers { get; } = new List<PlayerController>();

        public override string ToString() => "connection(" + connectionId + ") " + address;
    }

    public class NetworkClient
    {
        static NetworkClient() => EngineHost.OnReset(() => active = false);

        readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public static bool active { get; private set; }

        public NetworkConnection connection { get; }
        public bool isConnected { get; internal set; }

        internal NetworkClient(NetworkConnection connection, bool connected)
        {
            this.connection = connection;
            isConnected = connected;
            active = true;
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

        internal void Shutdown()
        {
            isConnected = false;
            connection.isConnected = false;
            active = false;
        }

        internal void Receive(short msgType, byte[] data)
        {
            // In this stub, a message type with no registered handler is dropped silently, whereas
            // UNet logs an unknown message ID error.
            if (handlers.TryGetValue(msgType, out var handler))
                handler(new NetworkMessage { msgType = msgType, conn = connection, reader = new NetworkReader(data) });
        }
    }

    public static class NetworkServer
    {
        static readonly List<NetworkConnection> list = new List<NetworkConnection>();

        static NetworkServer() => EngineHost.OnReset(Reset);

        public static bool active { get; private set; }
        public static NetworkConnection localConnection { get; private set; }
        public static ReadOnlyCollection<NetworkConnection> connections => list.AsReadOnly();
        internal static NetworkClient localClient;

        internal static void Listen(NetworkClient client)
        {
            Reset();
            active = true;
            localClient = client;
            localConnection = client.connection;
            list.Add(localConnection);
        }

        public static void Reset()
        {
            active = false;
            localConnection = null;
            localClient = null;
            list.Clear();
        }

        static NetworkIdentity Spawnable(GameObject obj, string call)
        {
            var identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (!active)
                Debug.LogError(call + " for " + obj + ": NetworkServer is not active. Cannot spawn objects without an active server.");
            else if (identity == null)
                Debug.LogError(call + ": " + obj + " has no NetworkIdentity.");
            return active ? identity : null;
        }

        static void Started(NetworkIdentity identity)
        {
            identity.Register();
            identity.Notify(b => b.OnStartServer());
            if (NetworkClient.active)
                identity.Notify(b => b.OnStartClient());
            if (identity.hasAuthority)
                identity.Notify(b => b.OnStartAuthority());
            if (identity.isLocalPlayer)
                identity.Notify(b => b.OnStartLocalPlayer());
        }

        public static void Spawn(GameObject obj)
        {
            var identity = Spawnable(obj, "Spawn");
            if (identity != null)
                Started(identity);
        }

        public static void Destroy(GameObject obj)
        {
            var identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null)
            {
                Debug.LogError("NetworkServer.Destroy: " + (obj != null ? obj.name : "null") + " has no NetworkIdentity.");
                return;
            }
            identity.Notify(b => b.OnNetworkDestroy());
            identity.Unregister();
            Object.Destroy(obj);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            var identity = Spawnable(player, "AddPlayerForConnection");
            if (identity == null || conn == null)
                return false;
            var existing = conn.playerControllers.Find(p => p.playerControllerId == playerControllerId);
            if (existing != null && existing.gameObject != null)
            {
                Debug.LogError("AddPlayer: a player object already exists for playerControllerId " + playerControllerId);
                return false;
            }
            conn.playerControllers.Remove(existing);
            return SetPlayer(conn, identity, playerControllerId);
        }

        // The old player object stays; it only stops being this connection's player.
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            var identity = Spawnable(player, "ReplacePlayerForConnection");
            if (identity == null || conn == null)
                return false;
            var old = conn.playerControllers.Find(p => p.playerControllerId == playerControllerId);
            if (old != null)
            {
                conn.playerControllers.Remove(old);
                if (old.unetView != null && old.unetView != identity)
                    old.unetView.ClearPlayer();
            }
            return SetPlayer(conn, identity, playerControllerId);
        }

        static bool SetPlayer(NetworkConnection conn, NetworkIdentity identity, short playerControllerId)
        {
            conn.playerControllers.Add(new PlayerController
            {
                playerControllerId = playerControllerId,
                unetView = identity,
                gameObject = identity.gameObject
            });
            identity.SetPlayer(conn, playerControllerId);
            Started(identity);
            return true;
        }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            if (!active)
                return false;
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            var data = writer.ToArray();
            // Only the host's own client gets the message, synchronously and inside this call,
            // while UNet sends it to every connection. The result is true whenever the server is
            // active, even if nothing was delivered.
            foreach (var conn in list.ToArray())
                if (conn == localConnection && NetworkClient.active && localClient != null && localClient.isConnected)
                    localClient.Receive(msgType, data);
            return true;
        }
    }
}

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        // This machine's first up, non-loopback IPv4 address.
        public string ipAddress
        {
            get
            {
                foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        continue;
                    foreach (var a in ni.GetIPProperties().UnicastAddresses)
                        if (a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))
                            return a.Address.ToString();
                }
                return "127.0.0.1";
            }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer();
    }
}
