using UnityEngine;

public class Transmitter : MonoBehaviour
{
    public Receiver receiver;
	// Use this for initialization
	void Start () {
		
	}
	
    /// <summary>
    /// Forwards straight to receiver, which must be assigned.
    /// </summary>
    public void Transmit()
    {
        receiver.Receive();
    }
}
