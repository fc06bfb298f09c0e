using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Transmitter))]
public class Switch : NetworkBehaviour
{
    public bool isOpened { private get; set; }
    Transmitter transmitter;

    /// <summary>
    /// Fetched in Awake, so the transmitter exists before any trigger.
    /// </summary>
    void Awake() => transmitter = GetComponent<Transmitter>();

    [ServerCallback]
    void OnTriggerEnter2D(Collider2D other)
    {
        // Returns as well when no server is running.
        if (!NetworkServer.active) return;

        // The switch fires only once. isOpened latches and is only cleared from outside.
        if (isOpened) return;
        isOpened = true;
        transmitter.Transmit();
    }
}
