// Stand-in for UNet's (UnityEngine.Networking) attributes, NetworkIdentity, NetworkBehaviour, ClientScene and NetworkCRC for an in-process host; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    // Marks only: nothing weaves code here, so [Command] and [ClientRpc] methods run where they are called.
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public int channel; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { public int channel; }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerCallbackAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientCallbackAttribute : Attribute { }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        static uint lastId;

        static NetworkIdentity() => EngineHost.OnReset(() =>
        {
            spawned.Clear();
            lastId = 0;
        });

        public bool serverOnly;
        public bool localPlayerAuthority;

        [NonSerialized] NetworkInstanceId id;
        [NonSerialized] bool localPlayer;
        [NonSerialized] short controllerId = -1;
        [NonSerialized] NetworkConnection owner;

        public NetworkInstanceId netId => id;
        public bool isServer => NetworkServer.active && !id.IsEmpty();
        public bool isClient => NetworkClient.active && !id.IsEmpty();
        public bool isLocalPlayer => localPlayer;
        public bool hasAuthority =>
            localPlayer || NetworkServer.active && !id.IsEmpty() && (owner == null || owner == NetworkServer.localConnection);
        public NetworkConnection connectionToClient => owner;
        public NetworkConnection connectionToServer => localPlayer ? NetworkServer.localClient?.connection : null;
        public short playerControllerId => controllerId;

        internal static NetworkIdentity Find(NetworkInstanceId netId) =>
            spawned.TryGetValue(netId.Value, out var identity) && identity != null ? identity : null;

        // Scene objects are spawned with their scene, so they get their id when they wake.
        void Awake() => Register();

        void OnDestroy() => Unregister();

        internal void Register()
        {
            if (id.IsEmpty())
                id = new NetworkInstanceId(++lastId);
            spawned[id.Value] = this;
        }

        internal void Unregister()
        {
            if (spawned.TryGetValue(id.Value, out var known) && known == this)
                spawned.Remove(id.Value);
            owner?.playerControllers.RemoveAll(p => p.unetView == this);
            ClearPlayer();
            id = NetworkInstanceId.Zero;
        }

        internal void SetPlayer(NetworkConnection conn, short playerControllerId)
        {
            owner = conn;
            controllerId = playerControllerId;
            localPlayer = conn != null && conn == NetworkServer.localConnection;
        }

        internal void ClearPlayer()
        {
            owner = null;
            controllerId = -1;
            localPlayer = false;
        }

        internal void Notify(Action<NetworkBehaviour> call)
        {
            foreach (var b in GetComponents<NetworkBehaviour>())
            {
                try
                {
                    call(b);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        // Filled by the scripts' static constructors, which run once a process: not cleared by a reset.
        static readonly Dictionary<int, (Type type, CmdDelegate call)> commands = new Dictionary<int, (Type, CmdDelegate)>();

        [NonSerialized] NetworkIdentity view;
        [NonSerialized] uint dirtyBits;

        NetworkIdentity identity => view ? view : (view = GetComponent<NetworkIdentity>());

        /// <summary>
        /// Unlike UNet, where a behaviour's isServer and isClient follow its NetworkIdentity and
        /// stay false until the object is spawned, this stub reports only whether the server or
        /// client is running. So on a host they read true even for an object that was never
        /// spawned.
        /// </summary>
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isLocalPlayer => identity != null && identity.isLocalPlayer;
        public bool hasAuthority => identity != null && identity.hasAuthority;
        public NetworkInstanceId netId => identity != null ? identity.netId : NetworkInstanceId.Zero;
        public NetworkConnection connectionToClient => identity != null ? identity.connectionToClient : null;
        public NetworkConnection connectionToServer => identity != null ? identity.connectionToServer : null;
        public short playerControllerId => identity != null ? identity.playerControllerId : (short)-1;

        protected uint syncVarDirtyBits => dirtyBits;

        /// <summary>
        /// In this stub, dirty bits only build up: nothing here sends, reads back or clears them,
        /// and nothing here calls OnSerialize or OnDeserialize. UNet instead serializes dirty state
        /// to clients and then clears the bits.
        /// </summary>
        public void SetDirtyBit(uint dirtyBit) => dirtyBits |= dirtyBit;

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;

        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        /// <summary>
        /// UNet calls PreStartClient on a client before OnStartClient; the spawn path in this stub
        /// runs OnStartServer, OnStartClient, OnStartAuthority and OnStartLocalPlayer but never
        /// this hook.
        /// </summary>
        public virtual void PreStartClient() { }

        public virtual void OnStartServer() { }

        public virtual void OnStartClient() { }

        public virtual void OnStartLocalPlayer() { }

        public virtual void OnStartAuthority() { }

        public virtual void OnNetworkDestroy() { }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) =>
            commands[cmdHash] = (invokeClass, func);

        // The host is the server: the command message is read back here and handed to the registered delegate.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Send command " + cmdName + " attempted with no server to receive it.");
                return;
            }
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command " + cmdName + " for an object without authority.");
                return;
            }
            var reader = new NetworkReader(writer);
            reader.ReadInt16();
            reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            var target = NetworkIdentity.Find(reader.ReadNetworkId());
            if (!commands.TryGetValue(hash, out var cmd) || target == null ||
                !(target.GetComponent(cmd.type) is NetworkBehaviour receiver))
            {
                Debug.LogError("Found no receiver for command " + cmdName + ".");
                return;
            }
            cmd.call(receiver, reader);
        }
    }

    public class ClientScene
    {
        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            var identity = NetworkIdentity.Find(netId);
            return identity != null ? identity.gameObject : null;
        }
    }

    public class NetworkCRC
    {
        // Filled by the scripts' static constructors: not cleared by a reset.
        static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel) => scripts[name] = channel;
    }
}
