/*
 * Raises OnRecieved when Receive is called, and the empty default handler lets it fire with no
 * subscribers.
 */
using System;
using UnityEngine;

public class Receiver : MonoBehaviour
{
    public event Action OnRecieved = () => { };


	// Use this for initialization
	void Start () {
		
	}

    public void Receive()
    {
        OnRecieved();
    }
}
