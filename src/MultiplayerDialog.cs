/*
 * Entry menu for multiplayer. Show opens the host dialog while hosting and the client dialog while
 * connected as a client; only otherwise does it open this chooser.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerDialog : Dialog
{
    HostDialog hostDialog;
    ClientDialog clientDialog;

    void Start()
    {
        hostDialog = DialogSystem.Instance.GetDialog<HostDialog>();
        clientDialog = DialogSystem.Instance.GetDialog<ClientDialog>();
    }

    public override void Show()
    {
        if(MyNetworkManager.instance.hostEnabled)
        {
            hostDialog.Show();
        }
        else if (MyNetworkManager.instance.clientEnabled)
        {
            clientDialog.Show();
        }
        else
        {
            base.Show();
        }
    }

    public override void Hide()
    {
        // Hides all three; Dialog.Hide returns at once for any that is not open.
        hostDialog.Hide();
        clientDialog.Hide();
        base.Hide();
    }

    public void OnHostPanelClicked()
    {
        // This calls the overridden Hide, so the host and client dialogs are also closed before
        // the chosen one opens.
        Hide();
        hostDialog.Show();
    }

    public void OnClientPanelClicked()
    {
        Hide();
        clientDialog.Show();
    }
}
