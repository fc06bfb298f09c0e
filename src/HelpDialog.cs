/*
 * Pauses game time and sounds while open and offers a rewarded ad; only a finished ad broadcasts
 * OnHelpActivated.
 */
using UnityEngine;

public class HelpDialog : Dialog
{
    [SerializeField] string placementId = "rewardedVideo";

    /// <summary>
    /// Runs when Show activates the object; the Dialog tween still animates at time scale zero
    /// because it uses independent update.
    /// </summary>
    void OnEnable()
    {
        Time.timeScale = 0;
        SoundManager.Instance.PauseAll(AudioType.Sound);
    }

    public void OnNegativeClicked()
    {
        Time.timeScale = 1;
        Hide();
        SoundManager.Instance.ResumeAll(AudioType.Sound);
    }

    public void OnPositiveClicked()
    {
        // Time and sound come back before the ad, whether or not one is ready.
        Time.timeScale = 1;
        Hide();
        SoundManager.Instance.ResumeAll(AudioType.Sound);
        if (MyAds.IsReady(placementId))
        {
            MyAds.Show(placementId, ResultCallback);
        }
    }

    void ResultCallback(MyAds.Result result)
    {
        switch(result)
        {
            // Failed and skipped ads send no event.
            case MyAds.Result.Failed:
                break;
            case MyAds.Result.Skipped:
                break;
            case MyAds.Result.Finished:
                Messenger.Invoke(Events.OnHelpActivated);
                break;
        }
    }

    public bool IsHelpReady()
    {
        return MyAds.IsReady(placementId);
    }
}
