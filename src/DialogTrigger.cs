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
        // Only the local player's object opens the dialog, not copies of remote players.
        if (!other.GetComponent<NetworkIdentity>().isLocalPlayer)
            return;
        if (offlineOnly && MyNetworkManager.instance.hostEnabled)
            return;
        if (hostOnly && !NetworkServer.active)
            return;
       
        dialog.Show();
    }

    /// <summary>
    /// Hide does nothing if the dialog is not open, so any exit is harmless.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        dialog.Hide();
    }

}
