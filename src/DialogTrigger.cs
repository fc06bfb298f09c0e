using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(BoxCollider2D))]
public class DialogTrigger : MonoBehaviour
{
    public string dialogName;
    public bool offlineOnly;
    public bool hostOnly = true;
    private Dialog dialog;

    void Start()
    {
        dialog = DialogSystem.Instance.GetDialog(dialogName);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the local player's object opens the dialog, not copies of remote players or other
        // bodies.
        if (!IsLocalPlayer(other))
            return;
        if (offlineOnly && MyNetworkManager.instance.hostEnabled)
            return;
        if (hostOnly && !NetworkServer.active)
            return;
       
        dialog.Show();
    }

    /// <summary>
    /// Only the local player's leaving closes the dialog, or a body that is gone (the local one is
    /// replaced on respawn). Hide does nothing if it is not open.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other != null && !IsLocalPlayer(other))
            return;

        dialog.Hide();
    }

    static bool IsLocalPlayer(Collider2D other)
    {
        var identity = other.GetComponent<NetworkIdentity>();
        return identity != null && identity.isLocalPlayer;
    }

}
