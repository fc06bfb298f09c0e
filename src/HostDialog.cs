/*
 * Shows whether this device is hosting, along with its local IP, and turns hosting on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class HostDialog : Dialog
{
    [SerializeField] Toggle hostToggle;
    [SerializeField] Text hostIpText;

    public int connections = 4;

    void OnEnable()
    {
        hostToggle.SetState(MyNetworkManager.instance.hostEnabled);
        // Refreshed on every activation; shows -.-.-.- when not hosting.
        hostIpText.text = "IP: " + (MyNetworkManager.instance.hostEnabled ? MyNetworkManager.instance.LocalIPAddress() : "-.-.-.-");
    }

    public void OnHostToggleChanged(bool state)
    {
        // Flips on the manager's current host state, not on the state argument; starting allows
        // connections clients, 4 by default.
        if(!MyNetworkManager.instance.hostEnabled)
            MyNetworkManager.instance.StartMyHost(connections);
        else
            MyNetworkManager.instance.StopMyHost();
    }
}
