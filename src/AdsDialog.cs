/*
 * Offers a rewarded video ad and pays coins when the ad finishes. The reward starts at 100 and is
 * read again from remote settings in Awake and on each remote update, then shown in the price
 * text. A click shows the ad only if it is ready. A finished result adds the coins, saves, and
 * raises the ads-shown and UI-updated messages.
 */
using UnityEngine;

public class AdsDialog : Dialog
{
    [SerializeField] private UnityEngine.UI.Text videoPriceText;

    [SerializeField] private string placementId = "rewardedVideo";

    private int videoPrice = 100;

    private void Awake()
    {
        RemoteSettings.Updated += HandleRemoteUpdate;

        HandleRemoteUpdate();
    }   

    private void OnDestroy()
    {
        RemoteSettings.Updated -= HandleRemoteUpdate;
    }
    
    private void HandleRemoteUpdate()
    {
        // GetInt falls back to the current videoPrice, so a missing key keeps the last known value
        // instead of resetting it.
        videoPrice = RemoteSettings.GetInt("RewardedVideoPrice", videoPrice);
        videoPriceText.text = string.Empty + videoPrice;
    }

    public void ShowAdsClicked()
    {
        if (MyAds.IsReady(placementId))
        {
            MyAds.Show(placementId, ResultCallback);
        }
    }

    private void ResultCallback(MyAds.Result result)
    {
        switch (result)
        {
            // Failed and Skipped results grant nothing.
            case MyAds.Result.Failed:
                break;
            case MyAds.Result.Skipped:
                break;
            case MyAds.Result.Finished:
                GameManager.Data.AddCoins(videoPrice);
                GameManager.Instance.Save();

                Messenger.Invoke(Events.OnAdsShowed);
                Messenger.Invoke(Events.OnUIUpdated);
                break;
        }
    }

    public bool IsAdsReady()
    {
        return MyAds.IsReady(placementId);
    }

    public void HideClicked()
    {
        Hide();
    }
}
