/*
 * Per-connection network object that owns the player's spawned character. On the local player,
 * Start asks the server to spawn the selected skin. After a death message and a 0.5 s delay, any
 * of four buttons respawns the character. The server-side commands replace the character and store
 * it in currentPlayer through NetworkcurrentPlayer. That value reaches clients through dirty bit 1
 * in OnSerialize and OnDeserialize.
 */
using UnityEngine;
using UnityEngine.Networking;
using CnControls;

public partial class Respawner : NetworkBehaviour
{
    #region Private fields
    bool dead;
    /// <summary>
    /// canRespawn gates Update; only AllowRespawn sets it and only RespawnPlayer clears it.
    /// </summary>
    bool canRespawn;
    GameObject currentPlayer;
    // Cached components
    public NetworkIdentity networkIdentity;
    #endregion

    #region Unity callbacks
    void Awake()
    {
        Messenger.RegisterAll(this);
    }

    void Start()
    {
        if (!isLocalPlayer)
        {
            // Non-local copies of this object never request a spawn.
            return;
        }

        int skinId = GameManager.Data.main.skinId;
        CallCmdRespawn(skinId);
    }
    #endregion

    #region Private methods
    void Update()
    {
        if (!canRespawn) return;

        // Any of the four buttons respawns; each returns at once so a frame sends at most one
        // request.
        if (CnInputManager.GetButtonDown("Left"))
        {
            RespawnPlayer();
            return;
        }

        if (CnInputManager.GetButtonDown("Right"))
        {
            RespawnPlayer();
            return;
        }

        if (CnInputManager.GetButtonDown("Jump"))
        {
            RespawnPlayer();
            return;
        }

        if (CnInputManager.GetButtonDown("Hands"))
        {
            RespawnPlayer();
            return;
        }
    }

    [Messenger.Handler(Events.OnPlayerDied)]
    void OnPlayerDied()
    {
        // Respawn input is accepted only from 0.5 s after the death message.
        Invoke("AllowRespawn", 0.5f);
    }

    void AllowRespawn()
    {
        // Nothing is enabled while currentPlayer still refers to a live object, or on a copy that
        // is not the local player.
        if (currentPlayer != null || !isLocalPlayer) return;

        dead = true;
        canRespawn = true;
    }

    [Messenger.Handler(Events.OnPlayerSkinSelected)]
    public void OnPlayerSkinSelected()
    {
        int skinId = GameManager.Data.main.skinId;
        // Only the copy with authority sends the command, so one skin selection produces one
        // respawn request.
        if (hasAuthority)
        {
            print("OnPlayerSkinSelected");
            CallCmdRespawn(skinId);
        }
    }

    [Command]
    public void CmdAddPlayer(int skinId)
    {
        // Assigning through the property marks dirty bit 1, which sends the new reference to
        // clients.
        NetworkcurrentPlayer = MyNetworkManager.instance.AddPlayer(connectionToClient, skinId);
    }

    [Command]
    public void CmdRespawn(int skinId)
    {
        // The old character is destroyed on the network before its replacement is made, so the two
        // never coexist.
        if (currentPlayer != null)
        {
            NetworkServer.Destroy(currentPlayer);
        }

        NetworkcurrentPlayer = MyNetworkManager.instance.ReplacePlayer(connectionToClient, skinId);
    }

    void RespawnPlayer()
    {
        dead = false;
        canRespawn = false;
        int skinId = GameManager.Data.main.skinId;
        CallCmdRespawn(skinId);
        // This message fires locally right after the request is sent, before the server has
        // replaced the character.
        Messenger.Invoke(Events.OnPlayerRespawned);
    }
    #endregion

    #region Hook

    /// <summary>
    /// Writing through this property sets currentPlayer and marks dirty bit 1, under which
    /// OnSerialize sends it to clients.
    /// </summary>
    public GameObject NetworkcurrentPlayer
    {
        set { SetDirtyBit(1u); currentPlayer = value; }
        get { return currentPlayer; }
    }

    #endregion

    #region UNET
    void UNetVersion() {}

    /// <summary>
    /// Each outgoing command message carries one of these ids, and the static constructor maps the
    /// same ids to the Invoke handlers, so sender and handler must use matching values.
    /// </summary>
    static int kCmdCmdAddPlayer = -1888534931;
    static int kCmdCmdRespawn = 384905075;
    static Respawner()
    {
        RegisterCommandDelegate(typeof(Respawner), kCmdCmdAddPlayer, InvokeCmdCmdAddPlayer);
        RegisterCommandDelegate(typeof(Respawner), kCmdCmdRespawn, InvokeCmdCmdRespawn);
        NetworkCRC.RegisterBehaviour("Respawner", 0);
    }

    protected static void InvokeCmdCmdAddPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        // The handler reads skinId back as a packed uint and casts it to int, matching how the
        // Call method wrote it.
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAddPlayer called on client.");
        }
        else
            ((Respawner)obj).CmdAddPlayer((int)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmdRespawn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRespawn called on client.");
        }
        else
            ((Respawner)obj).CmdRespawn((int)reader.ReadPackedUInt32());
    }

    public void CallCmdAddPlayer(int skinId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAddPlayer called on server.");
        }
        else if (isServer)
        {
            this.CmdAddPlayer(skinId);
        }
        else
        {
            // The message holds a short 0, a short 5, the command id, this object's netId, then
            // skinId as a packed uint. A negative id round-trips, e.g. -1 is sent as 4294967295
            // and read back as -1.
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdAddPlayer);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)skinId);
            SendCommandInternal(writer, 0, "CmdAddPlayer");
        }
    }

    public void CallCmdRespawn(int skinId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdRespawn called on server.");
        }
        else if (isServer)
        {
            this.CmdRespawn(skinId);
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdRespawn);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)skinId);
            SendCommandInternal(writer, 0, "CmdRespawn");
        }
    }
    #endregion

    #region Hook UNET
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // A full send writes the object alone with no dirty mask; this matches the initialState
        // branch of OnDeserialize.
        if (forceAll)
        {
            writer.Write(currentPlayer);
            return true;
        }
        bool wroteDirtyBits = false;
        // A delta always writes the mask, followed by the object only when bit 1 is set; the
        // return value is true only in that case.
        if (((int)syncVarDirtyBits & 1) != 0)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(currentPlayer);
        }
        if (!wroteDirtyBits)
            writer.WritePackedUInt32(syncVarDirtyBits);
        return wroteDirtyBits;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            // The initial state keeps only the net id, since the object may not exist on the
            // client yet; PreStartClient resolves it later.
            ___currentPlayerNetId = reader.ReadNetworkId();
            return;
        }
        // If bit 1 is clear in the mask, nothing else follows for this behaviour.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) == 0)
            return;
        currentPlayer = reader.ReadGameObject();
    }

    public override void PreStartClient()
    {
        // An empty id means no character was set, so the reference is left unresolved.
        if (!___currentPlayerNetId.IsEmpty())
            NetworkcurrentPlayer = ClientScene.FindLocalObject(___currentPlayerNetId);
    }

    NetworkInstanceId ___currentPlayerNetId;

    #endregion
}
