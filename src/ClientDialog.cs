/*
 * Controls the network client. On enable, the toggle shows whether the client is running. A toggle
 * change disconnects a running client; otherwise it sets the typed IP address as the network
 * address and starts the client.
 */
using System.Net;
using UnityEngine;
using UnityEngine.UI;

public class ClientDialog : Dialog
{
    
    [SerializeField] private Toggle clientToggle;
    
    [SerializeField] private InputField ipInputField;
    
    [SerializeField] private Button findServersBtn;


    private void OnEnable()
    {
        clientToggle.SetState(MyNetworkManager.instance.clientEnabled);
    }

    public void OnConnectChanged(bool state)
    {
        if (MyNetworkManager.instance.clientEnabled)
        {
            MyNetworkManager.instance.ClientDisconnect();
        }
        else
        {
            // Host names or empty text fail to parse as an IP address, so no client starts.
            if (!IPAddress.TryParse(ipInputField.text, out _))
            {
                return;
            }

            MyNetworkManager.instance.networkAddress = ipInputField.text;
            MyNetworkManager.instance.StartMyClient();
        }
    }
}
