/*
 * Manages cloud saves. A toggle signs in to or out of the cloud service and stores that choice in
 * settings. The load and save buttons are enabled only while authenticated; each opens the cloud
 * file picker and then loads or saves the chosen file through GameManager. The last cloud save
 * time is shown, or a dash placeholder when none is recorded.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudDialog : Dialog
{
    public Text saveTimeText;

    public Button saveButton;
    public Button loadButton;

    public Toggle signToggle;

    public Texture2D preview;

    public string savedTextKey = "text_saved";
    public string loadedTextKey = "text_loaded";

    private void OnEnable()
    {
        signToggle.SetState(GameManager.Data.settings.enableCloud);

        UpdateDialog();
    }

    private void UpdateDialog()
    {
        // Buttons follow MyCloud.authenticated, so they stay disabled after a failed sign-in even
        // though the setting is on.
        saveButton.interactable = MyCloud.authenticated;
        loadButton.interactable = MyCloud.authenticated;

        var t = GameManager.Data.cloudSaveTime;
        // A default DateTime means no save has been recorded. Otherwise the format is hour:minute
        // day/month/two-digit-year, with 12-hour hours and no AM/PM marker.
        saveTimeText.text = Singleton<LocalizationService>.Instance.GetTextByKey("text_last_save") + " " +
                            (!t.Equals(default(System.DateTime)) ? t.ToString("hh:mm dd/MM/yy") : "--:-- --/--/--");
    }

    public void OnSignClicked()
    {
        // The toggle is disabled while sign-in is pending, which blocks a second click until the
        // callback runs; the sign-out path re-enables it at once.
        signToggle.interactable = false;

        // The setting is flipped and saved before sign-in completes. The callback refreshes the
        // buttons from MyCloud.authenticated rather than from its success value.
        GameManager.Data.settings.enableCloud = !GameManager.Data.settings.enableCloud;
        GameManager.Instance.Save();

        if (GameManager.Data.settings.enableCloud)
        {
            MyCloud.SignIn(success =>
            {
                signToggle.interactable = true;

                UpdateDialog();
            });
        }
        else
        {
            MyCloud.SignOut();

            signToggle.interactable = true;

            UpdateDialog();
        }
    }

    public void OnLoadClicked()
    {
        MyCloud.ShowSelectUI(false, false, (success, filename) =>
        {
            if (success)
            {
                // The dialog closes before loading starts, so it is gone whether the load succeeds
                // or not. A successful load shows a toast and raises the UI-updated and
                // skin-selected messages so other views refresh from the loaded data.
                Hide();

                GameManager.Instance.LoadFromCloud(filename, (suc) =>
                {
                    if (suc)
                    {
                        Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey(loadedTextKey));

                        Messenger.Invoke(Events.OnUIUpdated);
                        Messenger.Invoke(Events.OnPlayerSkinSelected);
                    }
                });
            }
        });
    }

    public void OnSaveClicked()
    {
        MyCloud.ShowSelectUI(true, true, (success, filename) =>
        {
            if (success)
            {
                Hide();

                // The preview texture is encoded as PNG and sent with the save. The save time text
                // is refreshed after every attempt, successful or not.
                GameManager.Instance.SaveToCloud(filename, preview.EncodeToPNG(), (suc) =>
                {
                    // Only a successful save shows the toast.
                    if (suc)
                        Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey(savedTextKey));
                    UpdateDialog();
                });
            }
        });
    }
}
