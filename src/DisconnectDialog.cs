/// <summary>
/// Dialog whose confirm button disconnects the network client and whose cancel button hides it.
/// </summary>
public class DisconnectDialog : Dialog
{
    public void OnYesClicked()
    {
        MyNetworkManager.instance.ClientDisconnect();
    }

    public void OnCancelClicked()
    {
        Hide();
    }
}
