/*
 * Removes the door from the server and all clients as soon as its Receiver reports a signal.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Receiver))]
public class Door : MonoBehaviour
{
    private Receiver receiver;

    private void Awake()
    {
        receiver = GetComponent<Receiver>();
        receiver.OnRecieved += OnReceived;
    }

    private void OnReceived()
    {
        NetworkServer.Destroy(gameObject);
    }
}
