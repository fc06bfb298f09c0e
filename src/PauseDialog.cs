/*
 * Pause menu: freezes time only when no network session is active, pauses sounds, and offers
 * resume, settings and a way home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseDialog : Dialog
{
    SettingsDialog settingsDialog;
    DisconnectDialog disconnectDialog;
    void Awake()
    {
        settingsDialog = DialogSystem.Instance.GetDialog<SettingsDialog>();
        disconnectDialog = DialogSystem.Instance.GetDialog<DisconnectDialog>();
    }

    void OnEnable()
    {
        // During a network session time keeps running; only sounds pause.
        if(!MyNetworkManager.instance.isActive)
            Time.timeScale = 0;
        SoundManager.Instance.PauseAll(AudioType.Sound);
    }

    public void OnResumeClicked()
    {
        if (!MyNetworkManager.instance.isActive)
            Time.timeScale = 1;
        Hide();
        SoundManager.Instance.ResumeAll(AudioType.Sound);
    }

    public void OnSettingsClicked()
    {
        // Settings opens on top while this dialog stays open.
        settingsDialog.Show();
    }

    public void OnHomeClicked()
    {
        if (!MyNetworkManager.instance.isActive)
            Time.timeScale = 1;

        // A client confirms through the disconnect dialog; anyone else loads the Home scene
        // directly.
        if (MyNetworkManager.instance.clientEnabled)
            disconnectDialog.Show();
        else
            Scenes.LoadScene("Home");
    }
}
